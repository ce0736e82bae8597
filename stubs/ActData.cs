// 制作元のリモート設定（Act.ActData）の代役: 横に置いた ActData.txt の key=value 行を読む。知らないキーは 0。
using System;
using System.IO;
using System.Linq;

namespace Act
{
    // リモート設定
    public static class ActData
    {
        // 整数の設定値
        public static int GetInt(string key)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Settings", "ActData.txt");
            string line = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith(key + "="));
            return line != null ? int.Parse(line.Substring(key.Length + 1)) : 0;
        }
    }
}
