/*
 * Builds static scenery of balls, pencils, square blocks and brick shapes under a root transform,
 * in two parallel sets: one under a "normal" container and one under a "fluo" container.
 * CreateThings has to run before SwitchColors, because SwitchColors reads the containers that
 * CreateThings makes. SwitchColors turns on exactly one container for a Normal or Fluo state and
 * turns both off for any other state. Each object is placed by offsets from a corner of the view,
 * so the layout follows ViewValues.
 */
#region

using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

#endregion

namespace Velterel.View.RobotsManagers
{
  public class ThingsManager
  {
    #region Constructors

    public ThingsManager(Transform transformRoot)
    {
      _transformRoot = transformRoot;
    }

    #endregion

    #region Public API

    /// <summary>
    /// CreateContainers must run first, because every later step parents its objects to the two
    /// containers.
    /// </summary>
    public void CreateThings()
    {
      CreateContainers();
      CreateBalls();
      CreatePencils();
      CreateCubes();
      CreateLegos();
    }

    public void SwitchColors(ColoringSwitcher.State state)
    {
      _containerNormal.SetActive(state == ColoringSwitcher.State.Normal);
      _containerFluo.SetActive(state == ColoringSwitcher.State.Fluo);
    }

    #endregion

    #region Private details

    /// <summary>
    /// Passing false to SetParent keeps local values, so each container sits at the root's origin
    /// and objects placed in it are positioned relative to the root.
    /// </summary>
    private void CreateContainers()
    {
      _containerNormal = new GameObject("Things Normal Container");
      _containerNormal.transform.SetParent(_transformRoot, false);

      _containerFluo = new GameObject("Things Fluo Container");
      _containerFluo.transform.SetParent(_transformRoot, false);
    }

    #region Balls

    private void CreateBalls()
    {
      CreateBall("Ball-1", MeshPathes.Robots.Ball01, Ball1Offset, 1f, _containerNormal.transform);
      CreateBall("Ball-2", MeshPathes.Robots.Ball02, Ball2Offset, 0, _containerNormal.transform);
      CreateBall("Ball-3", MeshPathes.Robots.Ball03, Ball1Offset, 1f, _containerFluo.transform);
      CreateBall("Ball-4", MeshPathes.Robots.Ball04, Ball2Offset, 0, _containerFluo.transform);
    }

    /// <summary>
    /// Balls are anchored to the bottom-right corner. For Ball1Offset (1, 2.6) the ball lands at x
    /// = ViewWidthHalf - 1 and y = -ViewHeightHalf + 2.6, with z as given.
    /// </summary>
    private void CreateBall(string name, string path, Vector2 offset, float z, Transform container)
    {
      var ball = ViewUtil.CreateSimpleMesh(name, path, container);

      var x = ViewValues.ViewWidthHalf - offset.x;
      var y = -ViewValues.ViewHeightHalf + offset.y;
      ball.transform.localPosition = new Vector3(x, y, z);
    }

    #endregion end region Balls

    #region Pencils

    /// <summary>
    /// Each pencil is made twice with the same offset, rotation and z, once per container, so
    /// switching colours swaps in a pencil at the same spot.
    /// </summary>
    private void CreatePencils()
    {
      CreatePencil("Pencil Normal", Pencil1Offset, Pencil1Rotation, 1f, ColorUtil.FromHex("fbb6c8"),
        ColorUtil.FromHex("e093a7"), _containerNormal.transform);
      CreatePencil("Pencil Fluo", Pencil1Offset, Pencil1Rotation, 1f, ColorUtil.FromHex("6426d1"),
        ColorUtil.FromHex("6500a0"), _containerFluo.transform);

      CreatePencil("Pencil Normal", Pencil2Offset, Pencil2Rotation, 0f, ColorUtil.FromHex("bc93b3"),
        ColorUtil.FromHex("ad78a2"), _containerNormal.transform);
      CreatePencil("Pencil Fluo", Pencil2Offset, Pencil2Rotation, 0f, ColorUtil.FromHex("ae00af"),
        ColorUtil.FromHex("d12a9c"), _containerFluo.transform);
    }

    /// <summary>
    /// Pencils are anchored to the bottom-left corner: offset.x is added to -ViewWidthHalf.
    /// </summary>
    private void CreatePencil(string name, Vector2 offset, Vector3 rotation, float z, Color colorBase, Color colorSecond,
      Transform container)
    {
      var pencilView = PencilViewUtil.CreatePencil(colorBase, colorSecond, PencilShadowOffset);

      var x = -ViewValues.ViewWidthHalf + offset.x;
      var y = -ViewValues.ViewHeightHalf + offset.y;
      pencilView.transform.SetParent(container, false);
      pencilView.transform.localPosition = new Vector3(x, y, z);
      // eulerAngles is the world-space rotation, so a rotation on the container or root does not
      // add to it.
      pencilView.transform.eulerAngles = rotation;
    }

    #endregion end region Pencils

    #region Cubes

    /// <summary>
    /// The loop runs over CubesColorNormal's length and uses the same index for CubesOffsetX,
    /// CubesOffsetY and CubesColorFluo, so those arrays must be at least as long (all hold four).
    /// </summary>
    private void CreateCubes()
    {
      for (var i = 0; i < CubesColorNormal.Length; ++i)
      {
        CreateCube(CubesColorNormal[i], CubesOffsetX[i], CubesOffsetY[i], _containerNormal.transform);
        CreateCube(CubesColorFluo[i], CubesOffsetX[i], CubesOffsetY[i], _containerFluo.transform);
      }
    }

    /// <summary>
    /// Builds one rounded square of side CubeSize, centred on its own origin, into a new mesh with
    /// a vertex-colour material. It is anchored to the top-right corner at z 80.
    /// </summary>
    private void CreateCube(Color color, float xOffset, float yOffset, Transform container)
    {
      var metaMesh = new MeshUtil.MetaMesh();
      var mesh = new Mesh();
      var go = new GameObject("Cube");

      MeshUtil.AddRoundedRect(metaMesh, Vector3.zero, CubeSize, CubeSize, CubeCorner, color);

      MeshUtil.ApplyFor(mesh, metaMesh);
      MeshUtil.ApplyMeshFor(mesh, go, CustomMaterials.OnlyVerticesColorMaterial, false);

      go.transform.SetParent(container, false);
      go.transform.localPosition = new Vector3(ViewValues.ViewWidthHalf - xOffset, ViewValues.ViewHeightHalf - yOffset, 80);
    }

    #endregion end region Cubes

    #region Legos

    /// <summary>
    /// The normal and fluo sets repeat the same positions, z values and widths, so only the colours
    /// and the shadow flags differ between them.
    /// </summary>
    private void CreateLegos()
    {
      CreateLego(ColorUtil.FromHex("ff794c"), ColorUtil.FromHex("e06a44"), false,
        -ViewValues.ViewWidthHalf + 0.5f, -1.6f, 80f, 1.2f, _containerNormal.transform);
      CreateLego(ColorUtil.FromHex("37abd0"), ColorUtil.FromHex("3590c5"), true, 
        -ViewValues.ViewWidthHalf + 0.6f, -2.5f, 80f, 2.3f, _containerNormal.transform);
      CreateLego(ColorUtil.FromHex("feb940"), ColorUtil.FromHex("e98a30"), true, 
        3.7f, -4.3f, 0f, 1.33f, _containerNormal.transform);

      CreateLego(ColorUtil.FromHex("6426d1"), ColorUtil.FromHex("6500a0"), false, 
        -ViewValues.ViewWidthHalf + 0.5f, -1.6f, 80f, 1.2f, _containerFluo.transform);
      CreateLego(ColorUtil.FromHex("645eff"), ColorUtil.FromHex("6426d1"), false, 
        -ViewValues.ViewWidthHalf + 0.6f, -2.5f, 80f, 2.3f, _containerFluo.transform);
      CreateLego(ColorUtil.FromHex("645eff"), ColorUtil.FromHex("6426d1"), false,
        3.7f, -4.3f, 0f, 1.33f, _containerFluo.transform);
    }

    /// <summary>
    /// The shape is built around its local origin: a body that is width wide and 0.9 tall, with two
    /// pins, plus a shadow body 0.1 lower when hasShadow is true.
    /// </summary>
    private void CreateLego(
      Color colorBase, Color colorPin, bool hasShadow, 
      float x, float y, float z, float width, Transform container)
    {
      var metaMesh = new MeshUtil.MetaMesh();
      var mesh = new Mesh();
      var go = new GameObject("Lego");

      if (hasShadow)
      {
        MeshUtil.AddRoundedRect(metaMesh, new Vector3(0f, -0.1f), width, 0.9f, 0.18f, Colors.ColorLightShadow);
      }
      // Pins are centred 0.3 in from each side of the body and 0.45 up, which is the body's top
      // edge, so half of each 0.28-tall pin stands above it. For width 1.2, the pins are at x =
      // ±0.3.
      MeshUtil.AddRoundedRect(metaMesh, new Vector3(width / 2f - 0.3f, 0.45f), 0.4f, 0.28f, 0.12f, colorPin);
      MeshUtil.AddRoundedRect(metaMesh, new Vector3(-width / 2f + 0.3f, 0.45f), 0.4f, 0.28f, 0.12f, colorPin);
      MeshUtil.AddRoundedRect(metaMesh, Vector3.zero, width, 0.9f, 0.18f, colorBase);

      MeshUtil.ApplyFor(mesh, metaMesh);
      MeshUtil.ApplyMeshFor(mesh, go, CustomMaterials.OnlyVerticesColorMaterial, false);

      go.transform.SetParent(container, false);
      go.transform.localPosition = new Vector3(x, y, z);
    }

    #endregion end region Legos

    #endregion end region Private details

    #region Fields

    private static Vector2 Ball1Offset = new Vector2(1f, 2.6f);
    private static Vector2 Ball2Offset = new Vector2(2f, 1.8f);
    private static Vector2 Pencil1Offset = new Vector2(1f, 1.4f);
    private static Vector2 Pencil2Offset = new Vector2(2.9f, 0.8f);
    private static Vector3 Pencil1Rotation = new Vector3(0f, 0f, -85f);
    private static Vector3 Pencil2Rotation = new Vector3(0f, 0f, -95f);
    private static Vector3 PencilShadowOffset = new Vector3(0.1f, 0f);

    /// <summary>
    /// CubeSize and CubesStartY must stay declared above CubesOffsetY: static initializers run in
    /// text order, so moving them below would make CubesOffsetY read zeros.
    /// </summary>
    private static float CubeSize = 1.77f;
    private static float CubeCorner = 0.3f;
    private static float[] CubesOffsetX = new float[] { -0.41f, 0f, -0.41f, 0f };
    private static float CubesStartY = 2.2f;
    /// <summary>
    /// Each block sits one CubeSize lower than the one before: 2.2, 3.97, 5.74, 7.51 down from the
    /// top edge. Together with the alternating X offsets, this makes a stacked, staggered column.
    /// </summary>
    private static float[] CubesOffsetY = new float[] { CubesStartY, CubesStartY + CubeSize, CubesStartY + CubeSize * 2f, CubesStartY + CubeSize * 3f };
    private Color[] CubesColorNormal = new Color[] { ColorUtil.FromHex("2bd968"), ColorUtil.FromHex("ff794c"), ColorUtil.FromHex("41bcde"), ColorUtil.FromHex("ffba41") };
    private Color[] CubesColorFluo = new Color[] { ColorUtil.FromHex("645eff"), ColorUtil.FromHex("6426d1"), ColorUtil.FromHex("260dff"), ColorUtil.FromHex("645eff") };

    private Transform _transformRoot;
    private GameObject _containerNormal;
    private GameObject _containerFluo;

    #endregion end region Fields
  }
}
