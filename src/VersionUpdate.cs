/*
 * DataPath is set once: the base directory's data folder, created if missing, ending in a slash.
 */
using System;
using System.IO;

/// <summary>
/// 版本更新，DataPath 为本地可写数据目录（以 / 结尾），按服务器和用户存放未读消息等文件
/// </summary>
public class VersionUpdate
{
    public static string DataPath = initDataPath();

    static string initDataPath()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "data") + "/";
        Directory.CreateDirectory(path);
        return path;
    }
}
