/*
 * Holds a collection of ColoredMeshData and converts it to and from the loose dictionary and list
 * form used for JSON. Entries are kept in a list in insertion order for listing and serializing,
 * and in a dictionary keyed by name for lookup. Both the raw-data constructor and outside callers
 * fill the two collections through AddColoredMeshData.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Biz.cylaVik.ColoredMeshes.Data
{
    public class ColoredMeshAtlasData
    {
        private readonly Dictionary<string, ColoredMeshData> _coloredMeshDataByName = new Dictionary<string, ColoredMeshData>();
        private readonly List<ColoredMeshData> _coloredMeshDatas = new List<ColoredMeshData>();

        public ColoredMeshAtlasData()
        {
        }

        public ColoredMeshAtlasData(Dictionary<string, object> rawData)
        {
            // The raw form must hold a List<object> of dictionaries under the "cm" key; a missing
            // key or a different shape throws.
            List<object> rawColoredMeshDatas = (List<object>)rawData[JsonConstValues.ColorMeshes];

            foreach (object rawColoredMeshData in rawColoredMeshDatas)
            {
                ColoredMeshData coloredMeshData = new ColoredMeshData(rawColoredMeshData as Dictionary<string, object>);
                AddColoredMeshData(coloredMeshData);
            }
        }

        /// <summary>
        /// This returns a fresh array each time, so callers cannot add or remove entries behind the
        /// name index.
        /// </summary>
        public ColoredMeshData[] ColoredMeshDatas => _coloredMeshDatas.ToArray();

        public void AddColoredMeshData(ColoredMeshData coloredMeshData)
        {
            _coloredMeshDatas.Add(coloredMeshData);
            // Names must be unique: Dictionary.Add throws ArgumentException on a repeated name.
            _coloredMeshDataByName.Add(coloredMeshData.Name, coloredMeshData);
        }

        public ColoredMeshData GetColoredMeshData(string name)
        {
            // An unknown name throws KeyNotFoundException instead of returning null.
            return _coloredMeshDataByName[name];
        }

        public Dictionary<string, object> ToRawData()
        {
            Dictionary<string, object> rawData = new Dictionary<string, object>();
            List<Dictionary<string, object>> rawColoredMeshDatas = new List<Dictionary<string, object>>();

            foreach (ColoredMeshData coloredMeshData in _coloredMeshDatas)
            {
                rawColoredMeshDatas.Add(coloredMeshData.ToRawData());
            }

            rawData.Add(JsonConstValues.ColorMeshes, rawColoredMeshDatas);

            return rawData;
        }
    }
}
