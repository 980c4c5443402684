/*
 * Speeds up the Panic clip and tints DinoMaterial with the first color in AllValues. After 4.5
 * seconds it disables the Animator and loads the Menu scene asynchronously.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PreStart : MonoBehaviour
{

    [SerializeField]
    private Animation bot;
    public Transform AnimatorTr;
    private Animator main;
    public Material DinoMaterial;
	void Start ()
    {
        bot["Panic"].speed = 2.5f;
        main = AnimatorTr.GetComponent<Animator>();
        DinoMaterial.SetColor("_Color", FindObjectOfType<AllValues>().MainColors[0]);
        // Invoke finds the method by its name string.
        Invoke("PreStartVoid", 4.5f);
	}

    void PreStartVoid()
    {
        main.enabled = false;
        SceneManager.LoadSceneAsync("Menu");
    }
}
