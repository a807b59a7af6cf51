/*
 * Builds a horizontal stencil strip from meshes and reports where its correct letter sits. Init
 * maps the difficulty level to counts of letters and decorative shapes. CreateStencil then lays
 * out an opening border, the slots joined by connectors, and a closing border, advancing
 * currentXPos as it goes and recording which slot holds mainLetter. That slot index drives
 * IsInCorrectPosition, moveDirection and SpawnLetter, and currentXPos doubles as the finished
 * strip width, so Init must run before any of them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Velterel.View.Utils;

public class Stencil : MonoBehaviour {
	//Other paths
	private const string pathToAssets = "Textures/MiniGames/Clay/Template/";
	
	//Names
	private const string borderName = "border";
	private const string connectorName = "middle";
	
	//Difficulty params
	private int difficultyLevel;
	private string mainLetter;
	
	private int lettersCount;
	private int shapesCount;
	
	//Counters
	private int createdLettersCount;
	private int createdShapesCount;
	
	//Positions
	private float currentXPos;
	/// <summary>
	/// Zero-based slot of the correct letter. It indexes targetXPositions, so it must stay below
	/// that array's four entries; the listed levels give at most four slots, so at most 3.
	/// </summary>
	private int correctPositionIndex;
	
	//Components
	public BoxCollider stencilCollider;
	
	//Letters that can be shown on stencil
	private readonly string[] possibleLetters = new string[]{ "B", "F", "J", "N", "R", "V", "Z" };
	/// <summary>
	/// Seeded with mainLetter so FindLetter never picks the correct letter as a distractor.
	/// </summary>
	private List<string> usedLetters;

	//Possible target positions
	public readonly float[] targetXPositions = new float[]{
		-1.46f, -3.87f, -6.12f, -8.5f	
	};

	/// <summary>
	/// Half the closing border's height, used by SpawnLetter to drop the spawned letter to the
	/// strip's vertical middle.
	/// </summary>
	private float centerYPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The order matters because CreateStencil reads the counts and usedLetters that the first step
	/// sets.
	/// </summary>
	public void Init(int difficulty, string correctLetter)
	{
		this.difficultyLevel = difficulty;
		this.mainLetter = correctLetter;

		SetStencilValuesWithCustomDifficulty();
		CreateStencil();
	}

	

	/// <summary>
	/// A level outside 1 to 7 matches no case and leaves both counts unchanged, which on a fresh
	/// component means zero slots and a strip of just two borders. Level 4, for example, gives two
	/// letters and one shape: three slots and two connectors.
	/// </summary>
	private void SetStencilValuesWithCustomDifficulty()
	{
		switch (difficultyLevel)
		{
			case 1:
			{
				lettersCount = 1;
				shapesCount = 1;
				break;
			}
			case 2:
			{
				lettersCount = 1;
				shapesCount = 2;
				break;
			}
			case 3:
			{
				lettersCount = 2;
				shapesCount = 0;
				break;
			}
			case 4:
			{
				lettersCount = 2;
				shapesCount = 1;
				break;
			}
			case 5:
			{
				lettersCount = 2;
				shapesCount = 2;
				break;
			}
			case 6:
			{
				lettersCount = 3;
				shapesCount = 1;
				break;
			}
			case 7: //Highest level that we have
			{
				lettersCount = 4;
				shapesCount = 0;
				break;
			}
		}

		// Recreated on each call, so distractors from an earlier layout are forgotten.
		usedLetters = new List<string>();
		usedLetters.Add(mainLetter);
	}

	private void CreateStencil() 
	{
		// The opening border is mirrored by negating its X scale and then shifted right by its own
		// width, pushing the flipped mesh back to the right of its pivot.
		GameObject part = ViewUtil.CreateSimpleMesh(borderName, pathToAssets + borderName, this.transform);
		Vector3 bounds = part.GetComponent<MeshRenderer>().bounds.size;
		part.transform.localScale = new Vector3(part.transform.localScale.x*-1,part.transform.localScale.y,1);
		part.transform.localPosition = new Vector3(part.transform.localPosition.x+bounds.x, part.transform.localPosition.y, -0.01f);
		// Every piece advances the cursor by its width minus 0.05, so neighbours overlap slightly;
		// a 1.0-wide piece starting at 0 puts the next one at 0.95.
		currentXPos += bounds.x - 0.05f;



		bool correctLetterCreated = false;
		for (int i=0; i<lettersCount+shapesCount; i++)
		{
			bool isLetter = false;

			// Until the correct letter is placed, each slot has a 49-in-99 chance of taking it,
			// since Range(1,100) yields 1 to 99. The last slot is forced to take it, so it appears
			// exactly once.
			if (!correctLetterCreated)
			{
				if (i==lettersCount+shapesCount-1)
				{
					isLetter = true;
				}
				else
				{
					isLetter = UnityEngine.Random.Range(1, 100) > 50;
				}

				if (isLetter)
				{
					part = ViewUtil.CreateSimpleMesh(mainLetter, pathToAssets + mainLetter, this.transform);
					bounds = part.GetComponent<MeshRenderer>().bounds.size;
					part.transform.localPosition = new Vector3(currentXPos, 0f, 0);
					part.transform.SetParent(this.gameObject.transform);
					correctLetterCreated = true;

					currentXPos += bounds.x - 0.05f;
					correctPositionIndex = i;

					createdLettersCount++;
				}
			}

			if (!isLetter)
			{
				// Slots not holding the correct letter take shapes first until shapesCount is
				// reached, and only then distractor letters from FindLetter.
				if (createdShapesCount < shapesCount)
				{
					// Integer Range excludes its upper bound, so shapes 1 to 7 are chosen; shape 7
					// is pushed slightly toward the camera.
					int shapeIndex = UnityEngine.Random.Range(1, 8);
					string shapeName = string.Format("shape_{0}", shapeIndex);
					part = ViewUtil.CreateSimpleMesh(shapeName, pathToAssets + shapeName, this.transform);
					bounds = part.GetComponent<MeshRenderer>().bounds.size;

					float zCorrection = shapeIndex == 7 ? -0.02f : 0f;
					part.transform.localPosition = new Vector3(currentXPos, 0f, zCorrection);
					part.transform.SetParent(this.gameObject.transform);

					currentXPos += bounds.x - 0.05f;
					createdShapesCount++;
				}	
				else
				{
					string letterName = FindLetter();
					part = ViewUtil.CreateSimpleMesh(letterName, pathToAssets + letterName, this.transform);
					bounds = part.GetComponent<MeshRenderer>().bounds.size;
					part.transform.localPosition = new Vector3(currentXPos, 0f, 0);
					part.transform.SetParent(this.gameObject.transform);
					currentXPos += bounds.x - 0.05f;

					createdLettersCount++;
				}
				
			}

			// Connectors go only between slots, so n slots get n - 1 connectors.
			if (i<lettersCount+shapesCount-1) {
				part = ViewUtil.CreateSimpleMesh(connectorName, pathToAssets + connectorName, this.transform);
				bounds = part.GetComponent<MeshRenderer>().bounds.size;
				part.transform.localPosition = new Vector3(currentXPos, 0f, -0.01f);
				part.transform.SetParent(this.gameObject.transform);
				currentXPos += bounds.x - 0.05f;
			}
		}

		part = ViewUtil.CreateSimpleMesh(borderName, pathToAssets + borderName, this.transform);
		bounds = part.GetComponent<MeshRenderer>().bounds.size;
		part.transform.localPosition = new Vector3(currentXPos, 0f, -0.01f);
		currentXPos += bounds.x - 0.05f;

		// Taken from the closing border's bounds, so the collider height also follows that mesh.
		centerYPos = bounds.y/2;

		stencilCollider = this.gameObject.AddComponent<BoxCollider>();
		// The collider spans x from 0 to the full width and hangs below the strip origin by the
		// border's height.
		stencilCollider.center = new Vector3(currentXPos / 2, -bounds.y / 2, 0);
		stencilCollider.size = new Vector3(currentXPos, bounds.y, 1);
	}


	/// <summary>
	/// Compares the current local X with the correct slot's target scaled by the caller's factor,
	/// using exact float equality.
	/// </summary>
	public bool IsInCorrectPosition(float scale)
	{
		float xPosTarget = targetXPositions [correctPositionIndex] * scale;
		return this.transform.localPosition.x == xPosTarget;
	}

	public int moveDirection
	{
		// Returns -1 while the strip sits left of the unscaled target and 1 otherwise, including
		// when it is exactly on it.
		get{ return (this.transform.localPosition.x < targetXPositions [correctPositionIndex]) ? -1 : 1; }
	}

	public float width
	{
		get{ return currentXPos; }
	}

	public int elementsCount
	{
		get{ return lettersCount + shapesCount; }
	}

	/// <summary>
	/// Draws random letters until one is not in usedLetters, then records it, so each call yields a
	/// different distractor.
	/// </summary>
	private string FindLetter()
	{
		string letter = string.Empty;
		bool correct = false;
		while (!correct)
		{
			letter = possibleLetters[UnityEngine.Random.Range(0,possibleLetters.Length-1)];

			bool weHaveThisLetter = true;
			for (int i=0; i<usedLetters.Count; i++)
			{
				if (usedLetters[i] == letter)
				{
					weHaveThisLetter = false;
					break;
				}
			}

			if (weHaveThisLetter)
			{
				correct = true;
			}

		}

		usedLetters.Add(letter);

		return letter;
	}


	private string pathToMainLetters = "Textures/MiniGames/Clay/";
	public void SpawnLetter() 
	{
		// Loads from the parent Clay folder rather than the template folder, and starts at the
		// negated slot target, at the strip's vertical middle, one unit in front.
		GameObject go = ViewUtil.CreateSimpleMesh(mainLetter, pathToMainLetters + mainLetter, this.transform);
		go.transform.localPosition = new Vector3(-(targetXPositions [correctPositionIndex]), -centerYPos, -1);
		Vector3 savedScale = go.transform.localScale;
		go.transform.localScale = new Vector3(0,0,1);

		DG.Tweening.Sequence sequence = DOTween.Sequence();
		sequence.Insert(0.1f, go.transform.DOLocalMoveX(30, 3).SetEase(Ease.Linear));
		// The letter pops from zero to its saved scale in 0.1 s, then slides to X 30 over 3 s
		// while two jumps play.
		sequence.Insert(0f, go.transform.DOScale(savedScale, 0.1f).SetEase(Ease.Linear));

		//Jump
		sequence.Insert(0.1f, go.transform.DOLocalMoveY(go.transform.localPosition.y + 2, 0.5f).SetEase(Ease.Linear));
		sequence.Insert(0.1f, go.transform.DOLocalRotate(new Vector3(0, 0, 60), 0.5f).SetEase(Ease.Linear));
		sequence.Insert(0.6f, go.transform.DOLocalMoveY(go.transform.localPosition.y, 0.5f).SetEase(Ease.Linear));
		sequence.Insert(0.6f, go.transform.DOLocalRotate(new Vector3(0,0,0), 0.5f).SetEase(Ease.Linear));

		//Jump
		sequence.Insert(1.1f, go.transform.DOLocalMoveY(go.transform.localPosition.y + 2, 0.5f).SetEase(Ease.Linear));
		sequence.Insert(1.1f, go.transform.DOLocalRotate(new Vector3(0, 0, 60), 0.5f).SetEase(Ease.Linear));
		sequence.Insert(1.6f, go.transform.DOLocalMoveY(go.transform.localPosition.y, 0.5f).SetEase(Ease.Linear));
		sequence.Insert(1.6f, go.transform.DOLocalRotate(new Vector3(0,0,0), 0.5f).SetEase(Ease.Linear));

		sequence.SetEase(Ease.Linear);

	}


}
