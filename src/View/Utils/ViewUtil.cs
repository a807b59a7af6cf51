/*
 * Creation helpers for scene objects. They instantiate prefabs under a parent, clear children,
 * build coloured or textured quads, load meshes from Resources, and build bone-animated armatures.
 * Both generic Instantinate overloads go through the GameObject overload, both CreateQuadWith
 * overloads go through CreateQuad, and CreateMeshedBoneAnimation hands off to
 * CreateMeshedArmature. That method registers each armature with the static Clock before it plays.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using static Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Factorys;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using Velterel.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Utils
{
	public static class ViewUtil
	{
	    public static T Instantinate<T>(T prefab,
	                                       Transform root, 
	                                       bool setAsFirstSibling = false)
	        where T : Component
	    {
	        // worldPositionStays is false, so the prefab's local transform values are kept
	        // relative to root.
	        var go = Instantinate(prefab.gameObject, root, setAsFirstSibling, false);
	        return go.GetComponent<T>();
	    }

	    public static T Instantinate<T>(string prefabPath,
	                                       Transform root, 
	                                       bool setAsFirstSibling = false)
	    {
	        var prefab = (GameObject)Resources.Load(prefabPath);
	        var go = Instantinate(prefab, root, setAsFirstSibling, false);
	        return go.GetComponent<T>();
	    }
		
		public static GameObject Instantinate(GameObject prefab, 
			Transform root, 
			bool setAsFirstSibling,
			bool worldPositionStays)
		{
			var go = GameObject.Instantiate(prefab);
			// The copy carries the prefab's name instead of Unity's "(Clone)" suffix.
			go.name = prefab.name;

			go.transform.SetParent(root, worldPositionStays);

			if (setAsFirstSibling)
			{
				go.transform.SetAsFirstSibling();
			}

			return go;
		}

		public static void DestroyChildren(Transform transform)
		{
			// Destroy is deferred to the end of the frame. Until then the children stay in the
			// hierarchy and childCount does not change.
			for (var i = transform.childCount - 1; i >= 0; i--)
			{
				var go = transform.GetChild(i).gameObject;
				GameObject.Destroy(go);
			}
		}

		public static GameObject CreateQuadWith(string name, 
			Color color,
			float width, 
			float height, 
			Vector2 pivot)
		{
			GameObject go = CreateQuad(name,width, height, pivot);
            go.GetComponent<MeshRenderer>().sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;
            // The colour only shows through the vertex-colour material. The overload that takes a
            // material leaves the vertex colours untouched.
            MeshUtil.ChangeVerticesColor(go.GetComponent<MeshFilter>().mesh, color);
			return go;
		}

		public static GameObject CreateQuadWith(string name,
		  Material material,
		  float width,
		  float height,
		  Vector2 pivot)
		{
			var go = CreateQuad(name, width, height, pivot);
			go.GetComponent<MeshRenderer>().sharedMaterial = material;
			return go;
		}

		public static GameObject CreateFullScreenMesh(string name, string path, Transform parent = null)
		{
			GameObject go = new GameObject();
			go.name = name;
			var meshRenderer = go.AddComponent<MeshRenderer>();
			meshRenderer.sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;

			var mesh = Resources.Load<Mesh>(path);
			var filter = go.AddComponent<MeshFilter>();
			filter.mesh = mesh;

			// Bounds are taken before parenting or scaling, so they measure the raw mesh at unit
			// scale. The uniform value from RectUtil.ScaleToFillValue is then applied to x and y
			// only.
			var bounds = go.GetComponent<MeshRenderer>().bounds;
			var scale = RectUtil.ScaleToFillValue(new Vector2(bounds.size.x, bounds.size.y), 
				new Vector2(Constants.ViewValues.ViewWidth, Constants.ViewValues.ViewHeight));
			go.transform.localScale = new Vector3(scale, scale, 1f);

			if (parent != null)
			{
				// SetParent keeps the world transform, so Unity adjusts the scale set above under
				// a scaled parent. The position is then overwritten to local (0,0,100).
				go.transform.SetParent(parent);
			}

			go.transform.localPosition = new Vector3(0, 0, 100);

			return go;
		}

        public static GameObject CreateSimpleMesh(string name, string path, Transform parent = null)
        {
            GameObject go = new GameObject();
            go.name = name;
            var meshRenderer = go.AddComponent<MeshRenderer>();
            meshRenderer.sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;

            var mesh = Resources.Load<Mesh>(path);
            var filter = go.AddComponent<MeshFilter>();
            filter.mesh = mesh;

            if (parent != null)
            {
                // Unlike CreateFullScreenMesh, the object is left unscaled and its position is not
                // set after parenting; callers such as HandViewUtil position it themselves.
                go.GetComponent<Transform>().SetParent(parent);
            }

            return go;
        }

		public static Armature CreateMeshedBoneAnimation(string assetsPath, string animationName, bool playOnCreated = true, bool isUILayer = false)
		{
			var skeletonRawData = DataUtil.LoadRawData(assetsPath + Constants.CommonPathes.SkeletonFileName);
			// animationName is only a metadata key. The clip actually played is its
			// BaseAnimationName.
			var armatureName = Constants.BoneAnimations.MetaData.GetFor(animationName).ArmatureName;
			var skeletonName = Constants.BoneAnimations.MetaData.GetFor(animationName).SkeletonName;
			var baseAnimationName = Constants.BoneAnimations.MetaData.GetFor(animationName).BaseAnimationName;
			return CreateMeshedArmature(skeletonRawData, 
				armatureName,
				skeletonName,
				baseAnimationName, 
				assetsPath,
				playOnCreated,
				isUILayer);
		}

		private static Armature CreateMeshedArmature(System.Collections.Generic.Dictionary<string, object> skeletonRawData, string armatureName, string skeletonDataName, string animationName, string pathToMeshes, bool playWhenCreated = true, bool isUILayer = false)
		{
			// A new factory is created for each armature, and the skeleton data is parsed again on
			// every call.
			var factory = new UnityFactory();
			var skeletonData = ObjectDataParser.ParseSkeletonData(skeletonRawData);
			factory.AddSkeletonData(skeletonData, skeletonData.Name);
			var armature = factory.BuildMeshedArmature(skeletonDataName, armatureName, pathToMeshes, string.Empty, 1f, isUILayer);
			// Clock is the statically imported WorldClock member. Registration happens whether or
			// not the animation is started, so with playWhenCreated false the armature is
			// registered but idle.
			Clock.Add(armature);
			if (playWhenCreated)
			{
				armature.Animation.GotoAndPlay(animationName);
			}
			return armature;
		}

		/// <summary>
		/// Builds a unit quad offset by pivot, then sizes it through localScale. Pivot x counts from
		/// the left and pivot y from the top: (0,1) puts the bottom-left corner at the origin, (0.5,0)
		/// the top-centre; (0.5,0.5) centres it.
		/// </summary>
		private static GameObject CreateQuad(string name, float width, float height, Vector2 pivot)
		{
			GameObject go = new GameObject();
			go.name = name;

			var meshRenderer = go.AddComponent<MeshRenderer>();

			var mesh = new Mesh();
			var vertices = new Vector3[4];
			// Corners: 0 is bottom-left, 1 top-right, 2 bottom-right and 3 top-left, each shifted
			// by pivot.
			vertices[0] = new Vector3(0 - pivot.x, pivot.y - 1, 0);
			vertices[1] = new Vector3(1 - pivot.x, pivot.y, 0);
			vertices[2] = new Vector3(1 - pivot.x, pivot.y - 1, 0);
			vertices[3] = new Vector3(0 - pivot.x, pivot.y, 0);

			// Both triangles, 0-1-2 and 1-0-3, wind clockwise as seen from negative z, which is
			// the side Unity renders as the front face.
			var triangles = new int[6] { 0, 1, 2, 1, 0, 3 };

			var uv = new Vector2[4];
			// UVs follow the corners, so (0,0) sits at the bottom-left whatever the pivot.
			uv[0] = new Vector2(0, 0);
			uv[1] = new Vector2(1, 1);
			uv[2] = new Vector2(1, 0);
			uv[3] = new Vector2(0, 1);

			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uv;

			var filter = go.AddComponent<MeshFilter>();
			filter.mesh = mesh;

			// The mesh stays one unit square, and width and height become its scale. The object is
			// unparented at this point, so this is also its world scale.
			go.transform.localScale = new Vector3(width, height, 1f);
			return go;
		}
	}
}
