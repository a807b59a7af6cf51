/*
 * Builds a four-piece letter puzzle under this object. It loads a background mesh and four part
 * meshes by letter name, groups the parts into two to four child containers by difficulty, and
 * places each part at its assembled offset inside its container. The letter tables are filled
 * first and every later step indexes them, so only D, H, L, P, T and X can be built. AnimateIntro
 * moves all containers to one point, shakes them, then tweens each to its own spot.
 * DraggableObjects exposes the containers, so the parts in one container move as one.
 */
using System.Collections.Generic;
using DG.Tweening;
using Velterel.View.Utils;
using UnityEngine;

public class LetterParts:MonoBehaviour
{
    private int difficultyLevel;
    private string mainLetter;
    private const string pathToLetterParts = "Textures/MiniGames/Puzzle/";

    /// <summary>
    /// Per letter, four inner lists of container target points. Row containersCount - 2 is read, so
    /// rows 0, 1 and 2 serve two, three and four containers and hold two, three and four points.
    /// The fourth row is created but left empty.
    /// </summary>
    private Dictionary<string, List<List<Vector2>>> _containersPositionsData;
    
    private int containersCount;
    /// <summary>
    /// The four part transforms in load order; index i holds the mesh loaded with suffix i + 1.
    /// </summary>
    private List<Transform> letterParts;
    private List<Transform> letterPartsContainers;
    /// <summary>
    /// Per letter, each part's local offset inside its container, in the same order as letterParts.
    /// z is 0 because the two-argument Vector3 constructor is used.
    /// </summary>
    private Dictionary<string, List<Vector3>> partsPositionsData;

    /// <summary>
    /// Per letter, the background mesh's local position; every entry uses z = 2.
    /// </summary>
    private Dictionary<string, Vector3> backgroundPositions;

    /// <summary>
    /// Exposes the containers, not the parts, so a drag moves a whole group. It is null until Init
    /// has run CreateLetterGroups.
    /// </summary>
    public List<Transform> DraggableObjects
    {
        get { return letterPartsContainers; }
    }

    /// <summary>
    /// The order is required. Both tables must exist before CreateBackground and SetPartsPositions
    /// index them. containersCount must be set before CreateLetterGroups sizes the list. Parts and
    /// containers must both exist before they are paired. A letter with no table entry throws
    /// KeyNotFoundException in CreateBackground.
    /// </summary>
    public void Init(string letter, int difficulty)
    {
        mainLetter = letter;
        difficultyLevel = difficulty;

        InitPositionsData();
        SetContainersPositionsData();
        
        SetValuesForCurrentDifficulty();

        CreateBackground();
        CreateLetterParts();
        CreateLetterGroups();
        
        SetLetterPartsContainers();
        

        // Runs after parenting, so each offset is local to the part's container.
        SetPartsPositions();

        // Placement and tilt come last; 357.36 degrees about z equals -2.64 degrees.
        transform.localPosition = new Vector3(3.51f, -0.83f, 5.0f);
        // localRotation returns a Quaternion struct, so its eulerAngles are set on a local copy
        // and the copy is assigned back. Setting eulerAngles on the property directly would not
        // compile.
        var eulerAngles = transform.localRotation;
        eulerAngles.eulerAngles = new Vector3(0.0f, 0.0f, 357.36f);
        transform.localRotation = eulerAngles;
    }

    /// <summary>
    /// Maps difficulty 1, 2 and 3 to 2, 3 and 4 containers. Any other value leaves containersCount
    /// unchanged, which is 0 on a fresh component, so no containers are created.
    /// </summary>
    void SetValuesForCurrentDifficulty()
    {
        switch (difficultyLevel)
            {
                case 1:
                {
                    containersCount = 2;
                    break;
                }
                case 2:
                {
                    containersCount = 3;
                    break;
                }
                case 3:
                {
                    containersCount = 4;
                    break;
                }
            }
    }
    
    private void CreateBackground()
    {
        // Suffix _0 is the background. It is parented to this object, not to a container, so
        // dragging or animating containers does not move it.
        Transform background = ViewUtil.CreateSimpleMesh(mainLetter + "_" + 0, pathToLetterParts + mainLetter + "_" + 0, transform).transform;
        background.localPosition = backgroundPositions[mainLetter];
    }

    private void CreateLetterGroups()
    {
        letterPartsContainers = new List<Transform>();

        // Makes one empty GameObject per container, named container_0 upward; the parts are
        // attached later.
        for (int i = 0; i < containersCount; i++)
        {
            GameObject currentContainer = new GameObject("container_"+i);
            currentContainer.transform.SetParent(transform);
            letterPartsContainers.Add(currentContainer.transform);
        }
    }
    
    private void CreateLetterParts()
    {
        letterParts = new List<Transform>();

        // Always four parts, suffixes _1 to _4, whatever the difficulty. They are created without
        // a parent and attached to containers afterwards.
        for (int i = 1; i <= 4; i++)
        {
            letterParts.Add(ViewUtil.CreateSimpleMesh(mainLetter + "_" + i, pathToLetterParts + mainLetter + "_" + i, null).transform);
            // The BoxCollider lets physics raycasts hit the part; index i - 1 is the part just
            // added.
            letterParts[i - 1].gameObject.AddComponent<BoxCollider>();
        }
    }

    private void SetLetterPartsContainers()
    {
        switch (containersCount)
        {
            case 2:
            {
                letterParts[0].SetParent(letterPartsContainers[0]);
                letterParts[1].SetParent(letterPartsContainers[0]);
                letterParts[2].SetParent(letterPartsContainers[1]);
                letterParts[3].SetParent(letterPartsContainers[1]);

                // For T the third part also joins the first container, giving groups {0, 1, 2} and
                // {3} instead of {0, 1} and {2, 3}.
                if (mainLetter == "T")
                {
                    letterParts[2].SetParent(letterPartsContainers[0]);
                }
                break;
            }

            case 3:
            {
                // Container 0 takes parts 0 and 1, then container i takes part i + 1, giving
                // groups {0, 1}, {2} and {3}.
                for (int i = 0; i < containersCount; i++)
                {
                    if (i == 0)
                    {
                        letterParts[i].SetParent(letterPartsContainers[i]);
                        letterParts[i + 1].SetParent(letterPartsContainers[i]);
                    }
                    else
                    {
                        letterParts[i + 1].SetParent(letterPartsContainers[i]);
                    }
                }

                break;
            }

            case 4:
            {
                // One part per container: part i goes into container i.
                for (int i = 0; i < containersCount; i++)
                {
                    letterParts[i].SetParent(letterPartsContainers[i]);
                }

                break;
            }
        }
    }
    
    private void SetPartsPositions()
    {
        // Indexes by part, so each letter's list needs four entries.
        for (int i = 0; i < letterParts.Count; i++)
        {
            letterParts[i].localPosition = partsPositionsData[mainLetter][i];
        }
    }
  
    private void CombinePartContainers()
    {
        // containersCount - 2 picks the row sized for this difficulty; for example, three
        // containers read row 1, which holds three points. x and y tween over 0.4 s and z is
        // untouched.
        for (int i = 0; i < containersCount; i++)
        {
            letterPartsContainers[i].DOLocalMoveX(_containersPositionsData[mainLetter][containersCount - 2][i].x, 0.4f);
            letterPartsContainers[i].DOLocalMoveY(_containersPositionsData[mainLetter][containersCount - 2][i].y, 0.4f);
        }
    }
    
    /// <summary>
    /// Set only by AnimateIntro; OnDestroy kills it so its tweens stop with the object.
    /// </summary>
    private Sequence animationSequence;

    public void OnDestroy()
    {
        animationSequence.Kill();
    }
    
    /// <summary>
    /// Every container's moves are inserted at time 0, so all travel together to the same local
    /// point (-7.89, -0.24) in 0.4 s with InExpo easing. At 0.8 s, after a 0.4 s pause, each shakes
    /// position and rotation for 1 s with strength 0.5, 10 vibrations and randomness 90. The
    /// sequence ends at 1.8 s.
    /// </summary>
    public void AnimateIntro()
    {
        animationSequence = DOTween.Sequence();

        for (int i = 0; i < containersCount; i++)
        {
            float moveDown = -7.89f;
            float moveUp = -0.24f;
            
            animationSequence
                .Insert(0.0f, letterPartsContainers[i].DOLocalMoveX(moveDown, 0.4f).SetEase(Ease.InExpo))
                .Insert(0.0f, letterPartsContainers[i].DOLocalMoveY(moveUp, 0.4f).SetEase(Ease.InExpo));

            animationSequence
                .Insert(0.8f, letterPartsContainers[i].DOShakePosition(1.0f, 0.5f, 10, 90).SetEase(Ease.Linear))
                .Insert(0.8f, letterPartsContainers[i].DOShakeRotation(1.0f, 0.5f, 10, 90).SetEase(Ease.Linear));

        }

        // Fires once the shakes end, sending each container to its own per-letter point.
        animationSequence.OnComplete(() => {
            CombinePartContainers();
        });
    }
    
    
    
    /// <summary>
    /// Each letter's four offsets line up by index with parts _1 to _4. A new letter needs an entry
    /// here, an entry in SetContainersPositionsData and textures under pathToLetterParts.
    /// </summary>
    private void InitPositionsData()
    {
        partsPositionsData = new Dictionary<string, List<Vector3>>();
        backgroundPositions = new Dictionary<string, Vector3>();

        partsPositionsData["D"] = new List<Vector3>();
        
        partsPositionsData["D"].Add(new Vector3(1.42f, 0.25f));
        partsPositionsData["D"].Add(new Vector3(1.6f, 2.03f));
        partsPositionsData["D"].Add(new Vector3(0.36f, 2.24f));
        partsPositionsData["D"].Add(new Vector3(0.17f, 0.42f));

        
        backgroundPositions["D"] = new Vector3(0.87f, 1.23f, 2);
        
        partsPositionsData["H"] = new List<Vector3>();
        
        partsPositionsData["H"].Add(new Vector3(-0.15f, 2.16f));
        partsPositionsData["H"].Add(new Vector3(0.27f, 0.33f));
        partsPositionsData["H"].Add(new Vector3(1.52f, 0.52f));
        partsPositionsData["H"].Add(new Vector3(1.75f, 2.32f));
        
        backgroundPositions["H"] = new Vector3(0.79f, 1.05f, 2);
        
        partsPositionsData["L"] = new List<Vector3>();
        
        partsPositionsData["L"].Add(new Vector3(0.0f, 2.639f));
        partsPositionsData["L"].Add(new Vector3(0.0f, 0.82f));
        partsPositionsData["L"].Add(new Vector3(0.326f, 0.0f));
        partsPositionsData["L"].Add(new Vector3(1.564f, 0.0f));
        
        backgroundPositions["L"] = new Vector3(0.95f, 1.5f, 2);
        
        partsPositionsData["P"] = new List<Vector3>();
        
        partsPositionsData["P"].Add(new Vector3(0.0f, 0.0f));
        partsPositionsData["P"].Add(new Vector3(0.0f, 1.808f));
        partsPositionsData["P"].Add(new Vector3(1.254f, 2.685f));
        partsPositionsData["P"].Add(new Vector3(1.254f, 1.538f));
        
        backgroundPositions["P"] = new Vector3(0.94f, 1.29f, 2);

        partsPositionsData["T"] = new List<Vector3>();
        
        partsPositionsData["T"].Add(new Vector3(0.0f, 2.528f));
        partsPositionsData["T"].Add(new Vector3(0.931f, 1.822f));
        partsPositionsData["T"].Add(new Vector3(1.659f, 2.516f));
        partsPositionsData["T"].Add(new Vector3(0.739f, 0.0f));
        
        backgroundPositions["T"] = new Vector3(0.74f, 0.98f, 2);
        
        partsPositionsData["X"] = new List<Vector3>();
        partsPositionsData["X"].Add(new Vector3(0.0f, 2.496f));
        partsPositionsData["X"].Add(new Vector3(0.191f, 0.673f));
        partsPositionsData["X"].Add(new Vector3(1.493f, 1.825f));
        partsPositionsData["X"].Add(new Vector3(1.484f, 0.0f));
        
        backgroundPositions["X"] = new Vector3(0.74f, 1.33f, 2);
    }

    /// <summary>
    /// Each letter gets three filled rows of two, three and four points. Every x value is negative,
    /// so the containers end on the negative-x side of this object's local origin.
    /// </summary>
    private void SetContainersPositionsData()
        {
            _containersPositionsData = new Dictionary<string, List<List<Vector2>>>();

            _containersPositionsData["D"] = new List<List<Vector2>>();
            _containersPositionsData["D"].Add(new List<Vector2>());
            _containersPositionsData["D"].Add(new List<Vector2>());
            _containersPositionsData["D"].Add(new List<Vector2>());
            _containersPositionsData["D"].Add(new List<Vector2>());

            _containersPositionsData["D"][0].Add(new Vector2(-7.68f, 0f));
            _containersPositionsData["D"][0].Add(new Vector2(-9.59f, -1.38f));

            _containersPositionsData["D"][1].Add(new Vector2(-10.78f, 0f));
            _containersPositionsData["D"][1].Add(new Vector2(-7.6f, -2.83f));
            _containersPositionsData["D"][1].Add(new Vector2(-5.9f, 1.26f));

            _containersPositionsData["D"][2].Add(new Vector2(-10.66f, 1.39f));
            _containersPositionsData["D"][2].Add(new Vector2(-8.34f, -2.59f));
            _containersPositionsData["D"][2].Add(new Vector2(-6.03f, -0.81f));
            _containersPositionsData["D"][2].Add(new Vector2(-9.06f, -0.96f));

             _containersPositionsData["H"] = new List<List<Vector2>>();
             _containersPositionsData["H"].Add(new List<Vector2>());
             _containersPositionsData["H"].Add(new List<Vector2>());
             _containersPositionsData["H"].Add(new List<Vector2>());
             _containersPositionsData["H"].Add(new List<Vector2>());

             _containersPositionsData["H"][0].Add(new Vector2(-6.02f, 0f));
             _containersPositionsData["H"][0].Add(new Vector2(-10.66f, -1.05f));

             _containersPositionsData["H"][1].Add(new Vector2(-5.87f, 0f));
             _containersPositionsData["H"][1].Add(new Vector2(-9.17f, 0f));
             _containersPositionsData["H"][1].Add(new Vector2(-11.48f, -1.54f));

             _containersPositionsData["H"][2].Add(new Vector2(-5.61f, -0.96f));
             _containersPositionsData["H"][2].Add(new Vector2(-9.64f, 0f));
             _containersPositionsData["H"][2].Add(new Vector2(-8.98f, 0.78f));
             _containersPositionsData["H"][2].Add(new Vector2(-7.74f, -3.06f));

             
             _containersPositionsData["L"] = new List<List<Vector2>>();
             _containersPositionsData["L"].Add(new List<Vector2>());
             _containersPositionsData["L"].Add(new List<Vector2>());
             _containersPositionsData["L"].Add(new List<Vector2>());
             _containersPositionsData["L"].Add(new List<Vector2>());

             _containersPositionsData["L"][0].Add(new Vector2(-5.96f, -0.96f));
             _containersPositionsData["L"][0].Add(new Vector2(-9.79f, 0f));

             _containersPositionsData["L"][1].Add(new Vector2(-8.91f, -1.14f));
             _containersPositionsData["L"][1].Add(new Vector2(-6.34f, 1.24f));
             _containersPositionsData["L"][1].Add(new Vector2(-8.6f, 0f));

             _containersPositionsData["L"][2].Add(new Vector2(-5.74f, -1.69f));
             _containersPositionsData["L"][2].Add(new Vector2(-9.5f, 0f));
             _containersPositionsData["L"][2].Add(new Vector2(-8.12f, 0f));
             _containersPositionsData["L"][2].Add(new Vector2(-9.32f, 1.39f));

             
             _containersPositionsData["P"] = new List<List<Vector2>>();
             _containersPositionsData["P"].Add(new List<Vector2>());
             _containersPositionsData["P"].Add(new List<Vector2>());
             _containersPositionsData["P"].Add(new List<Vector2>());
             _containersPositionsData["P"].Add(new List<Vector2>());

             _containersPositionsData["P"][0].Add(new Vector2(-5.97f, -0.64f));
             _containersPositionsData["P"][0].Add(new Vector2(-9.42f, -1.12f));

             _containersPositionsData["P"][1].Add(new Vector2(-5.87f, -0.57f));
             _containersPositionsData["P"][1].Add(new Vector2(-9.86f, -2.91f));
             _containersPositionsData["P"][1].Add(new Vector2(-10.02f, 0f));

             _containersPositionsData["P"][2].Add(new Vector2(-9.64f, 0f));
             _containersPositionsData["P"][2].Add(new Vector2(-5.84f, -0.85f));
             _containersPositionsData["P"][2].Add(new Vector2(-9.41f, -1.05f));
             _containersPositionsData["P"][2].Add(new Vector2(-8.94f, -1.98f));

             
             _containersPositionsData["T"] = new List<List<Vector2>>();
             _containersPositionsData["T"].Add(new List<Vector2>());
             _containersPositionsData["T"].Add(new List<Vector2>());
             _containersPositionsData["T"].Add(new List<Vector2>());
             _containersPositionsData["T"].Add(new List<Vector2>());

             _containersPositionsData["T"][0].Add(new Vector2(-7.14f, -1.16f));
             _containersPositionsData["T"][0].Add(new Vector2(-9.66f, 0f));

             _containersPositionsData["T"][1].Add(new Vector2(-6.48f, -1.03f));
             _containersPositionsData["T"][1].Add(new Vector2(-10.62f, -3.4f));
             _containersPositionsData["T"][1].Add(new Vector2(-9.97f, 1.25f));

             _containersPositionsData["T"][2].Add(new Vector2(-8.93f, -1.52f));
             _containersPositionsData["T"][2].Add(new Vector2(-6.93f, -0.66f));
             _containersPositionsData["T"][2].Add(new Vector2(-9.12f, -3.43f));
             _containersPositionsData["T"][2].Add(new Vector2(-10.01f, -0.76f));

             
             _containersPositionsData["X"] = new List<List<Vector2>>();
             _containersPositionsData["X"].Add(new List<Vector2>());
             _containersPositionsData["X"].Add(new List<Vector2>());
             _containersPositionsData["X"].Add(new List<Vector2>());
             _containersPositionsData["X"].Add(new List<Vector2>());
             
             _containersPositionsData["X"][0].Add(new Vector2(-6.15f, -0.81f));
             _containersPositionsData["X"][0].Add(new Vector2(-9.83f, -0.79f));

             _containersPositionsData["X"][1].Add(new Vector2(-6.37f, -0.9f));
             _containersPositionsData["X"][1].Add(new Vector2(-10.67f, -0.82f));
             _containersPositionsData["X"][1].Add(new Vector2(-9.39f, 0f));
             
             _containersPositionsData["X"][2].Add(new Vector2(-6.04f, -1.02f));
             _containersPositionsData["X"][2].Add(new Vector2(-9.37f, 0f));
             _containersPositionsData["X"][2].Add(new Vector2(-8.94f, -2.25f));
             _containersPositionsData["X"][2].Add(new Vector2(-7.37f, -0.45f));
        }
    
}
