/*
 * Manages where downloaded update packages are stored, under the application's persistent data
 * folder. Initialize must run before a download. It sets the current directory and gives each
 * missing package a save path there. It then deletes files left by an earlier update whose name or
 * md5 no longer match, and writes the new update description to updateInfo.txt. The downloader
 * calls Save when it ends, and Delete removes .apk and .zip files from the directories listed by
 * lasts. All state is static, so every caller shares one current directory.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
///resources download directory
/// </summary>
public class DownloadDirectory {

    static string s_curDirectory;
    static string[] s_lastDirectory;

    /// <summary>
    /// Splits a stored list on '@' into directory paths; the value stays null while that list is
    /// empty, and callers below treat null as having no earlier directories.
    /// </summary>
    public static string[] lasts {
        get {
            if (s_lastDirectory == null) {
                string lastDir = string.Empty;
                if (!string.IsNullOrEmpty(lastDir)) {
                    s_lastDirectory = lastDir.Split(new char[] { '@' });
                }
            }
            return s_lastDirectory;
        }
    }

    public static string current {
        get { return s_curDirectory; }
    }

    /// <summary>
    /// need invoke this func before download
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool Initialize(UpdateData data, string jsonMsg) {
        s_curDirectory = Application.persistentDataPath;
        try {
            // Order matters here: verifyLastDownloadState reads the previous updateInfo.txt, so it
            // must run before saveUpdateInfo overwrites that file with jsonMsg.
            resetSavePath(data.realUpdateInfos); //set save path for download
            verifyLastDownloadState(data.allUpdateInfos);//check last download states
            saveUpdateInfo(jsonMsg);//save update json data in case you need check this time
        } catch(Exception ex) {
            // An exception from any step is only logged; the steps after it are skipped, yet
            // Initialize can still return true.
            Debug.Log(ex);
        }
        // The result depends only on persistentDataPath being non-empty, not on whether the steps
        // above succeeded.
        return string.IsNullOrEmpty(s_curDirectory) ? false : true;
    }

    public static void Save(Downloader.State state) {
        string dirs = string.Empty;
        // On Finish only the current directory is taken; otherwise it is appended after an '@'
        // unless lasts already contains it.
        if (state == Downloader.State.Finish) {
            dirs = s_curDirectory;
        } else if (lasts != null) {
            int index = 0;
            for (; index < lasts.Length; ++index) {
                if (lasts[index].Equals(s_curDirectory)) {
                    break;
                }
            }
            if (index == lasts.Length) {
                dirs += "@" + s_curDirectory;
            }
        }
    }

    public static void Delete() {
        try {
            if (lasts != null) {
                for (int index = 0; index < lasts.Length; ++index) {
                    // Directory.GetFiles throws if a listed directory is missing; the catch below
                    // then ends the whole loop, so later directories are left untouched.
                    string[] files = Directory.GetFiles(lasts[index]);
                    if (files != null) {
                        for (int i = 0; i < files.Length; ++i) {
                            if (files[i].EndsWith(".apk") || files[i].EndsWith(".zip")) {
                                File.Delete(files[i]);
                            }
                        }
                    }
                }
            }
        } catch(Exception ex) {
            Debug.LogError("delete error, " + ex);
        }
    }
    
    /// <summary>
    /// set download save path
    /// </summary>
    static void resetSavePath(List<PackageInfo> list) {
        for (int i = 0; i < list.Count; ++i) {
            // Packages that already exist keep their path; only missing ones are pointed into the
            // current directory.
            if (!list[i].isExist) {
                string savePath = s_curDirectory + "/" + list[i].name;
                // A name such as "../x" resolves outside the directory, so that package is logged
                // and left without a save path.
                if (!isInsideCurrentDirectory(savePath)) {
                    Debug.LogError("invalid package name, " + list[i].name);
                    continue;
                }
                list[i].SetSavePath(savePath);
            }
        }
    }

    static bool isInsideCurrentDirectory(string path) {
        try {
            // Adding a separator after trimming turns "/data/app" into "/data/app/". The sibling
            // "/data/app2/f" then fails the prefix test and "/data/app/f" passes.
            // "/data/app/../etc" resolves to "/data/etc" and fails.
            string baseDir = Path.GetFullPath(s_curDirectory).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // Ordinal comparison is exact and case-sensitive.
            return fullPath.StartsWith(baseDir, StringComparison.Ordinal);
        } catch (Exception) {
            // A path GetFullPath cannot resolve counts as outside.
            return false;
        }
    }

    static void verifyLastDownloadState(List<PackageInfo> curInfos) {
        if (curInfos == null) {
            Debug.LogError("curInfos == null");
            return;
        }
        // Without the directory there is nothing from an earlier download to clean up.
        if (!Directory.Exists(s_curDirectory)) { //first time download or delete
            Debug.LogError("update directory not exist");
            return;
        }
        
        string path = s_curDirectory + "/updateInfo.txt";
        if (!File.Exists(path)) {
            Debug.LogWarning("update file not exist");
            return;
        }
        using (StreamReader sr = new StreamReader(path)) {
            string contents = sr.ReadToEnd();
            UpdateData lastData = new UpdateData();
            // If the old description cannot be parsed, no file is deleted.
            if (!lastData.Initialize(contents, null, null)) {
                Debug.LogError("last update data parse error");
                return;
            }
            for (int i = 0; i < lastData.allUpdateInfos.Count; ++i) {
                PackageInfo pkg = curInfos.Find(item => { return item.name.Equals(lastData.allUpdateInfos[i].name); });
                // A package from the previous update is removed when the new list lacks its name
                // or gives it a different md5. Packages with the same name and md5 stay on disk.
                if (pkg == null ||
                    !pkg.md5.Equals(lastData.allUpdateInfos[i].md5)) {
                    string filepath = s_curDirectory + "/" + lastData.allUpdateInfos[i].name;
                    if (!isInsideCurrentDirectory(filepath)) {
                        Debug.LogError("invalid package name, " + lastData.allUpdateInfos[i].name);
                        continue;
                    }
                    if (File.Exists(filepath)) {
                        File.Delete(filepath);
                    }
                }
            }
            lastData = null;
        }
    }

    static void saveUpdateInfo(string json) {
        if (!Directory.Exists(s_curDirectory)) {
            Debug.LogError("download directory not exist");
            return;
        }
        string path = s_curDirectory + "/updateInfo.txt";

        // StreamWriter creates or truncates the file, so only the latest json is kept.
        using (StreamWriter sw = new StreamWriter(path)) {
            sw.Write(json);
        }
	}
}
