namespace LORSAFEN.IO
{
    /// <summary>
    /// 文件读写，写入时创建所在的文件夹
    /// </summary>
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static void WriteAllBytes(string path, byte[] bytes)
        {
            // A bare file name gives an empty folder name, which CreateDirectory rejects; an
            // existing file is overwritten.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            System.IO.File.WriteAllBytes(path, bytes);
        }
    }
}
