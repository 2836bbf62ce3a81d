/*
 * Loads an AI config by name from the AI asset bundle as a TextAsset and parses its bytes in
 * order: a four-byte signature, an isAllData flag and a name, then the node list that
 * AINodeData.ReadList reads using the flag. A missing asset or a wrong signature is logged and
 * gives null, which BFFishAIMgr treats as a failed load.
 */
using System;
using System.IO;
using UnityEngine;


namespace BattleFishAI
{
    internal class BFFishAIReader
    {
        public static AINodeData Read(string fileName)
        {
            AINodeData data = null;

            // Strips the six characters of ".bytes", so "wander.bytes" and "wander" look up the
            // same asset.
            if (fileName.EndsWith(".bytes"))
            {
                fileName = fileName.Substring(0, fileName.Length - 6);
            }

            AssetBundle bundle = CfgBundleLoader.aiAssetBundle;
            TextAsset txt = bundle.LoadAsset(fileName, typeof(TextAsset)) as TextAsset;
            if (txt == null)
            {
                GameLogger.Log(string.Format("AI Config Read Error : {0}", fileName));
                return null;
            }

            Stream rdr = new MemoryStream(txt.bytes);
            BinaryReader rb = new BinaryReader(rdr);

            data = Read(rb);

            rb.Close();
            rdr.Close();

            return data;
        }

        private static AINodeData Read(BinaryReader rb)
        {
            Head head = ReadHead(rb);
            if (head == null)
            {
                GameLogger.LogError("LF Fish AI Read ERROR");
                return null;
            }

            AINodeData data = new AINodeData();
            data.ReadList(head.isAllData, rb);

            return data;
        }

        private static Head ReadHead(BinaryReader rb)
        {
            // The first uint must equal this fixed value, or the data is rejected before any more
            // bytes are read.
            uint sigOrg = 0x7F464149;
            if (sigOrg != rb.ReadUInt32())
            {
                GameLogger.LogError("LF Fish AI Read Sig ERROR");
                return null;
            }

            bool isAllData = rb.ReadBoolean();
            // BinaryReader.ReadString reads a length-prefixed string; the name is kept only in
            // Head and is not passed on to AINodeData.
            string name = rb.ReadString();

            return new Head() { sig = sigOrg, isAllData = isAllData, name = name };
        }

        public class Head
        {
            public uint sig;
            public bool isAllData;
            public string name;
        }
    }
}
