/*
 * Helpers for the online update flow. They compute a file's MD5 as a hex string and check that a
 * JSON object contains required keys, reporting the missing ones. They also extract each
 * downloaded resource package into the persistent data path. Extraction rejects any zip entry that
 * would resolve outside that directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
//[Updateonline] 导入Ionic.Zip 给unzip使用
using Ionic.Zip;
using UnityEngine;

namespace UpdateOnline
{
    public class Util
    {
        /// <summary>
        /// 获取完整文件路径的Md5
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static string GetMD5FromFile(string fullPath)
        {
            // Any failure, such as a missing or locked file, is logged and yields an empty string
            // instead of an exception.
            try
            {
                //创建一个哈希算法对象
                FileStream file = new FileStream(fullPath, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

                //任意长度的byte数组转化为16个byte返回
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" writes each byte as two lowercase hex digits, so the 16-byte digest
                    // becomes a 32-character string.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch(Exception exp)
            {
                Debug.LogError("GetMD5FromFile error, exp: " + exp);
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断Json数据是否包含指定keys
        /// </summary>
        /// <param name="data">json数据</param>
        /// <param name="keys">keys数组</param>
        /// <returns></returns>
        public static bool IsDataContainkeys(LitJson.JsonData data, params string[] keys)
        {
            string ret = string.Empty;
            // The list of missing keys is discarded; callers get only the yes/no answer.
            return IsDataContainkeys(data, out ret, keys);
        }

        /// <summary>
        /// 判断Json数据是否包含指定keys
        /// </summary>
        /// <param name="data">json数据</param>
        /// <param name="ret">不含指定keys的keys集合</param>
        /// <param name="keys">keys数组</param>
        /// <returns></returns>
        public static bool IsDataContainkeys(LitJson.JsonData data, out string ret, params string[] keys)
        {
            ret = string.Empty;
            // An empty key list counts as a failed check, not a pass.
            if (keys == null || keys.Length == 0)
                return false;
            for (int i = 0; i < keys.Length; ++i)
            {
                // The cast requires data to be a JSON object.
                if (!((IDictionary)data).Contains(keys[i]))
                {
                    ret += keys[i];
                    // Missing keys are joined with commas; for keys a, b, c with b and c missing,
                    // ret becomes "b, c".
                    if (i != keys.Length - 1)
                        ret += ", ";
                }
            }
            // True only when no key was recorded as missing.
            return String.IsNullOrEmpty(ret);
        }

        /// <summary>
        /// 解压所有下载内容 //[Updateonline] 解压分包内容
        /// </summary>
        public static bool ExtractAllFiles(UpdateData data)
        {
            // Null data, no update infos or a non-Res package count as success, since there is
            // nothing to extract.
            if (data == null || data.allUpdateInfos == null || data.packageType != PackageType.Res)
                return true;

            string extractPath = Application.persistentDataPath;
            try
            {
                GameLogger.Log("extractPath: " + extractPath);
                // The base is resolved to an absolute path with no trailing separator, so it
                // compares consistently with the resolved entry paths.
                string baseFull = Path.GetFullPath(extractPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string basePrefix = baseFull + Path.DirectorySeparatorChar;
                for (int i = 0; i < data.allUpdateInfos.Count; ++i)
                {
                    using (ZipFile zipFile = new ZipFile(data.allUpdateInfos[i].saveFullPath))
                    {
                        //使用ionic.zip来解压，每个条目都必须位于解压目录之内
                        foreach (ZipEntry entry in zipFile)
                        {
                            string targetFull = Path.GetFullPath(Path.Combine(baseFull, entry.FileName));
                            string targetTrimmed = targetFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                            // An entry passes only if its resolved path is inside the base
                            // directory or is the base itself; "../x" resolves outside and aborts.
                            // The separator on basePrefix keeps a sibling folder whose name merely
                            // starts with the base name from matching.
                            if (!targetFull.StartsWith(basePrefix, StringComparison.Ordinal) && !string.Equals(targetTrimmed, baseFull, StringComparison.Ordinal))
                            {
                                // Throwing stops all remaining packages; files already extracted
                                // stay on disk, and the catch below turns this into a false
                                // result.
                                throw new IOException("zip entry is outside of extract path: " + entry.FileName);
                            }
                            // Existing files are replaced without prompting.
                            entry.Extract(extractPath, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                GameLogger.Log("extractAllFiles error, " + ex);
                return false;
            }
            return true;
        }
    }
}
