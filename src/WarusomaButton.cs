/*
 * A click asks the CharacterManager for its current warusoma, looked up afresh each time, and
 * starts moving it toward targetPos through its MoveWarusoma component.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class WarusomaButton : MonoBehaviour
{
    public GameObject characterManager;
    public Vector3 targetPos;

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button> ();
        btn.onClick.AddListener (onClicked);
    }

    // Update is called once per frame
    void Update () {

    }

    protected virtual void onClicked()
    {
        GameObject warusoma = characterManager.GetComponent<CharacterManager>().getWarusoma();
        MoveWarusoma moveWarusoma = warusoma.GetComponent<MoveWarusoma>();

        moveWarusoma.moveStart(targetPos);
    }
}
