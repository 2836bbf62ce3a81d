// The player host: like the engine loading the game's scene, it creates the scene's objects (GlobalObjs and the one carrying Runner) and runs the frame loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace GamePlayer
{
    public static class Scene
    {
        /// <summary>What the scene holds: "GlobalObjs" with a PrefabSlot naming the game panel (with its screen
        /// anchors), the camera root, the cameras and the three containers.</summary>
        public static GameObject BuildGlobalObjs()
        {
            var root = new GameObject("GlobalObjs");
            var slot = root.AddComponent<PrefabSlot>();
            var items = new List<PrefabSlot.Item>();
            Func<string, Transform, GameObject> child = (name, parent) =>
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                items.Add(new PrefabSlot.Item { name = name, obj = go });
                return go;
            };
            var ui = child("UIRoot", root.transform);
            var nguiCam = child("NguiCam", ui.transform);
            var uiCam = nguiCam.AddComponent<Camera>();
            uiCam.orthographic = true;
            // NGUI's pixel-perfect root: a widget unit is a screen pixel.
            uiCam.orthographicSize = Screen.height / 2f;
            nguiCam.AddComponent<UICamera>();
            var gamePanel = child("GamePanel", ui.transform);
            gamePanel.AddComponent<UIPanel>();
            // The game panel's screen anchors, at the corners and edge centres of the screen.
            var anchor = new GameObject("ScreenAnchor").AddComponent<ScreenAnchor>();
            anchor.transform.SetParent(gamePanel.transform, false);
            float w = Screen.width / 2f, h = Screen.height / 2f;
            Func<string, float, float, GameObject> point = (name, x, y) =>
            {
                var go = new GameObject(name);
                go.transform.SetParent(anchor.transform, false);
                go.transform.localPosition = new Vector3(x, y, 0);
                return go;
            };
            anchor.m_bottomLeftObj = point("bottomLeft", -w, -h);
            anchor.m_bottomCenterObj = point("bottomCenter", 0, -h);
            anchor.m_bottomRightObj = point("bottomRight", w, -h);
            anchor.m_topLeftObj = point("topLeft", -w, h);
            anchor.m_topCenterObj = point("topCenter", 0, h);
            anchor.m_topRightObj = point("topRight", w, h);
            var camRoot = child("3DCamRoot", root.transform);
            // The cameras look down -x at the fish plane (x is depth, z runs to the screen's right and y up),
            // from the map's camera_pos_x, on the +x side of the plane.
            camRoot.transform.eulerAngles = new Vector3(0, -90, 0);
            var main = child("MainCam", camRoot.transform);
            main.tag = "MainCamera";
            main.AddComponent<Camera>();
            foreach (var aux in new[] { "AuxCam0", "AuxCam1", "AuxCam2" }) child(aux, camRoot.transform).AddComponent<Camera>();
            child("fishContainer", root.transform);
            child("foodContainer", root.transform);
            child("neutralContainer", root.transform);
            slot.items = items.ToArray();
            return root;
        }

        /// <summary>The whole scene: GlobalObjs, then the object carrying Runner, whose Awake starts the game.</summary>
        public static GameObject Load()
        {
            BuildGlobalObjs();
            var runner = new GameObject("runner");
            runner.AddComponent<Runner>();
            return runner;
        }
    }

    public static class Program
    {
        /// <summary>Usage: Player [frames] — runs until the game quits, or for that many frames at 30 a second.</summary>
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
            const float dt = 1f / 30f;
            Scene.Load();
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < frames && !EngineLoop.quitRequested; i++)
            {
                EngineLoop.Frame(dt);
                // Keeps to real time, so the game's clocks and the server's frames agree.
                int wait = (int)((i + 1) * dt * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
            }
            return 0;
        }
    }
}
