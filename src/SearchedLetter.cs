/*
 * Builds a letter drawn in a prefab's text meshes, plus a hidden background, and puts a collider
 * on the first text mesh. It stores 70% of the text bounds in checkRadius; SetLetterForSearching
 * later shows the background and shrinks the letter.
 */
using Velterel.View.Utils;
using UnityEngine;

public class SearchedLetter : MonoBehaviour
{
    public Vector2 checkRadius;

    public BoxCollider letterCollider;

    private string mainLetter;

    private GameObject letter;
    private GameObject letterBackground;
    
    public void Init(string letter)
    {
        mainLetter = letter;
        CreateLetterElements();
    }

    public void SetLetterForSearching()
    {
        letterBackground.SetActive(true);
        letter.transform.localScale = new Vector3(.7f, .7f, 1);
    }

    private void CreateLetterElements()
    {
        letterBackground = ViewUtil.CreateSimpleMesh("letter_b", "Textures/MiniGames/Balls/letter_b", null);
        letterBackground.transform.localPosition = new Vector3(1.5f, -2.15f, 0.1f);
        letterBackground.transform.SetParent(transform);

        var letterPrefab = Resources.Load<GameObject>("Prefabs/Game/MiniGames/BonusBalls/BonusBallsLetterPrefab");
        letter = Object.Instantiate(letterPrefab);
        letter.transform.SetParent(transform);

        foreach (var item in letter.GetComponentsInChildren<TextMesh>())
        {
            // Only the first TextMesh gets a collider, cut to 70% height, but every TextMesh still
            // receives the letter.
            if (letterCollider == null)
            {
                letterCollider = item.gameObject.AddComponent<BoxCollider>();
                letterCollider.size = new Vector3(letterCollider.size.x, letterCollider.size.y * .7f, letterCollider.size.z);
            }
            
            item.text = mainLetter;
        }

        // Uses the first MeshRenderer under the prefab, measured in world units at the current
        // scale.
        var letterSize = letter.GetComponentInChildren<MeshRenderer>().bounds.size;

        checkRadius = new Vector2(letterSize.x * .7f, letterSize.y * .7f);

        // Stays hidden until SetLetterForSearching reveals it.
        letterBackground.SetActive(false);
    }
}
