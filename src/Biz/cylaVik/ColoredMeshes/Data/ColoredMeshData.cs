/*
 * Describes one colored mesh: a name, a count of depth levels and its submeshes. It is built
 * either from values, as the serializer does, or from a parsed JSON dictionary. ToRawData writes
 * the same keys that the dictionary constructor reads, so the data round-trips through the raw
 * form.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes.Data
{
    public class ColoredMeshData
    {
        public ColoredMeshData(string name, int numLevels, List<ColoredSubmeshData> coloredSubmeshDatas)
        {
            Name = name;
            NumLevels = numLevels;
            // The list reference is stored as it is, so later changes the caller makes to it show
            // up here.
            ColoredSubmeshDatas = coloredSubmeshDatas;
        }

        public ColoredMeshData(Dictionary<string, object> rawData)
        {
            Name = rawData[JsonConstValues.Name].ToString();
            // Going through ToString and int.Parse accepts any boxed integer type the JSON reader
            // yields. Text with a fraction, such as "3.5", makes int.Parse throw.
            NumLevels = int.Parse(rawData[JsonConstValues.NumLevels].ToString());

            ColoredSubmeshDatas = new List<ColoredSubmeshData>();
            
            List<object> rawColoredSubmeshDatas = (List<object>)rawData[JsonConstValues.Submeshes];
            foreach (object rawColoredSubmeshData in rawColoredSubmeshDatas)
            {
                // A raw entry that is not a Dictionary<string, object> becomes null through the as
                // cast, and the submesh constructor then fails on it.
                ColoredSubmeshDatas.Add(new ColoredSubmeshData(rawColoredSubmeshData as Dictionary<string, object>));
            }
        }

        public string Name { get; private set; }
        public int NumLevels { get; private set; }
        public List<ColoredSubmeshData> ColoredSubmeshDatas { get; private set; }

        public Dictionary<string, object> ToRawData()
        {
            Dictionary<string, object> rawData = new Dictionary<string, object>();
            List<Dictionary<string, object>> rawColoredSubmeshDatas = new List<Dictionary<string, object>>();

            foreach (ColoredSubmeshData coloredSubmeshData in ColoredSubmeshDatas)
            {
                rawColoredSubmeshDatas.Add(coloredSubmeshData.ToRawData());
            }

            // Keys match those the dictionary constructor reads, so this output can be fed back
            // into it.
            rawData.Add(JsonConstValues.Name, Name);
            rawData.Add(JsonConstValues.NumLevels, NumLevels);
            rawData.Add(JsonConstValues.Submeshes, rawColoredSubmeshDatas);

            return rawData;
        }
    }
}
