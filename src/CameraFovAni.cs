/*
 * Animates camera field of view per camera in three stages: a linear tween from the current FOV to
 * a target, a hold, then either a linear tween back or an immediate stop. Each camera has at most
 * one Item in m_items, which Update advances every frame and removes when its animation ends. The
 * component is created on demand as a singleton on its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraFovAni : MonoBehaviour {
    public class Item {
        public Camera cam;
        public float fovFrom;
        public float fovTo;
        public float tweenTime;
        public float stayTime;
        public bool tweenBack;
        public int stage; //0 一晃, 1 停留, 2回晃
        public float timer;
    }

    public void SetFishCamAni(float fovTo, float tweenTime, float stayTime, bool tweenBack, bool replaceOld) {
        this.SetAni(GlobalObjs.s_mainCam, fovTo, tweenTime, stayTime, tweenBack, replaceOld);
        this.SetAni(GlobalObjs.s_auxCam0, fovTo, tweenTime, stayTime, tweenBack, replaceOld);
        this.SetAni(GlobalObjs.s_auxCam1, fovTo, tweenTime, stayTime, tweenBack, replaceOld);
        this.SetAni(GlobalObjs.s_auxCam2, fovTo, tweenTime, stayTime, tweenBack, replaceOld);
    }

    public void SetAni(Camera camera, float fovTo, float tweenTime, float stayTime, bool tweenBack, bool replaceOld) {
        if(camera == null) {
            return;
        }
        // Looked up by camera so one camera never has two animations; replaceOld decides whether a
        // running one restarts.
        Item item = this.m_items.Find(delegate(Item t) {
            return t.cam == camera;
        });
        if(item != null) {
            if(replaceOld == false) {
                return;
            }
        } else {
            item = new Item();
            this.m_items.Add(item);
            item.cam = camera;
        }
        // The start FOV is read now, so replacing a running animation tweens from the current
        // value and later tweens back to it, not to the first animation's start.
        item.fovFrom = camera.fieldOfView;
        item.fovTo = fovTo;
        item.tweenTime = tweenTime;
        item.stayTime = stayTime;
        item.tweenBack = tweenBack;
        item.timer = 0;
        item.stage = 0;
    }

    public void Clear() {
        this.m_items.Clear();
        GlobalObjs.s_mainCam.fieldOfView = 36.04507f;
        GlobalObjs.s_auxCam0.fieldOfView = 36.04507f;
        GlobalObjs.s_auxCam1.fieldOfView = 36.04507f;
        GlobalObjs.s_auxCam2.fieldOfView = 36.04507f;
    }

    static CameraFovAni s_instance;
    public static CameraFovAni instance {
        get {
            if(s_instance == null) {
                GameObject obj = new GameObject("CameraFovAni");
                s_instance = obj.AddComponent<CameraFovAni>();
            }
            return s_instance;
        }
    }

    List<Item> m_items = new List<Item>();

    void Update() {
        int count = this.m_items.Count;
        if(count == 0) {
            return;
        }
        float dentaTime = Time.deltaTime;
        for(int i = 0; i < count; i++) {
            Item item = this.m_items[i];
            switch(item.stage) {
                case 0:
                    item.timer += dentaTime;
                    // Linear in time: fovFrom 30, fovTo 40 and tweenTime 0.5 give 35 at timer
                    // 0.25. The last frame can overshoot, so the exact target is set once timer
                    // reaches tweenTime.
                    item.cam.fieldOfView = item.fovFrom + (item.fovTo - item.fovFrom) * item.timer / item.tweenTime;
                    if(item.timer >= item.tweenTime) {
                        item.cam.fieldOfView = item.fovTo;
                        item.stage = 1;
                        item.timer = 0;
                    }
                    break;
                case 1:
                    // A negative stayTime holds the target FOV until Clear or a replacing SetAni.
                    if(item.stayTime >= 0) {
                        item.timer += dentaTime;
                        if(item.timer >= item.stayTime) {
                            item.stage = 2;
                            item.timer = 0;
                        }
                    }
                    break;
                case 2:
                    bool needRemove = false;
                    if(item.tweenBack) {
                        item.timer += dentaTime;
                        item.cam.fieldOfView = item.fovTo + (item.fovFrom - item.fovTo) * item.timer / item.tweenTime;
                        if(item.timer >= item.tweenTime) {
                            item.cam.fieldOfView = item.fovFrom;
                            needRemove = true;
                        }
                    } else {
                        // Without tweenBack the camera keeps fovTo after removal.
                        needRemove = true;
                    }
                    if(needRemove) {
                        // i and count step back so the next item, now at index i, is not skipped.
                        this.m_items.RemoveAt(i);
                        i--;
                        count--;
                    }
                    break;
            }
        }
    }
}
