/*
 * Creates a mesh object through ViewUtil.CreateSimpleMesh under rootTransform and attaches an
 * instance of a TextMesh prefab loaded from Resources. The instance shows the letter and is
 * shifted by an offset that depends on the kind of object. The public overloads pick the bubble or
 * plate assets, and the out overloads also return the TextMesh. The plate's two overloads use
 * different offsets, while both bubble overloads use the same one.
 */
using UnityEngine;
using Velterel.Constants;

namespace Velterel.View.Utils
{
    public static class MeshWithLetterViewUtil
    {
        public static GameObject CreateBubbleWithLetter(string letter, Transform rootTransform)
        {
            TextMesh text;
            return CreateMeshWithLetter(letter, TexturePathes.TubTime.Bubble, GamePrefabPathes.MiniGames.TubTime.BubbleText, rootTransform, new Vector3(0, 0f, 0.1f), out text);
        }

        /// <summary>
        /// This overload moves the text down 0.35; the out overload below leaves y unchanged.
        /// </summary>
        public static GameObject CreatePlateWithLetter(string letter, Transform rootTransform)
        {
            TextMesh text;
            return CreateMeshWithLetter(letter, MeshPathes.Robots.Plate, GamePrefabPathes.MiniGames.Robots.PlateText, rootTransform, new Vector3(0, -0.35f, -0.1f), out text);
        }

        public static GameObject CreateBubbleWithLetter(string letter, Transform rootTransform, out TextMesh text)
        {
            return CreateMeshWithLetter(letter, TexturePathes.TubTime.Bubble, GamePrefabPathes.MiniGames.TubTime.BubbleText, rootTransform, new Vector3(0, 0, 0.1f), out text);
        }

        public static GameObject CreatePlateWithLetter(string letter, Transform rootTransform, out TextMesh text)
        {
            return CreateMeshWithLetter(letter, MeshPathes.Robots.Plate, GamePrefabPathes.MiniGames.Robots.PlateText, rootTransform, new Vector3(0, 0f, -0.1f), out text);
        }

        /// <summary>
        /// Returns the mesh object, not the text, so callers reach the text only through the out
        /// parameter.
        /// </summary>
        static GameObject CreateMeshWithLetter(string letter, string meshPath, string letterPath, Transform rootTransform, Vector3 letterLocalPosition, out TextMesh text)
        {
            // The letter is also passed as the first argument of CreateSimpleMesh.
            GameObject mesh = ViewUtil.CreateSimpleMesh(letter, meshPath, rootTransform);

            Transform meshTransform = mesh.transform;

            // Loads on each call. letterPath must name a prefab with a TextMesh component.
            TextMesh textMeshPrefab = Resources.Load<TextMesh>(letterPath);
            text = ViewUtil.Instantinate(textMeshPrefab, meshTransform);
            text.text = letter;
            // The offset is added to the instance's local position rather than replacing it.
            text.transform.localPosition += letterLocalPosition;

            return mesh;
        }
    }
}
