/*
 * Each click checks both target objects in turn. If both are set, both lists move by one step in
 * the chosen direction, and an unset target is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages the free play list forward or backward through GameManagerFree, or BLockPlayerFree in the
/// classic stage.
/// </summary>
public class FwdBwdOnFreePlayButton : MonoBehaviour {
    public FwdBwdDirection direction;
    /// <summary>
    /// Both targets are hidden in the Inspector, so they must be assigned from code before a click
    /// has any effect.
    /// </summary>
    [HideInInspector]
    public GameObject blockPlayerFreeObject;
    [HideInInspector]
    public GameObject gameManagerFreeObject;
    public enum FwdBwdDirection {
        Fwd,
        Bwd
    }

    void Start () {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onClicked);
        
    }
    
    void Update () {
    }
 
    protected virtual void onClicked()
    {
        // This target is handled before the early return below, so a missing GameManagerFree
        // target does not stop it from moving.
        if (blockPlayerFreeObject != null) {
            if (direction == FwdBwdDirection.Fwd) {
                blockPlayerFreeObject.GetComponent<BLockPlayerFree>().setNextIndex();
            } else {
                blockPlayerFreeObject.GetComponent<BLockPlayerFree>().setBeforeIndex();
            }
        }
        if( gameManagerFreeObject == null) {
            return ;
        }
        if (direction == FwdBwdDirection.Fwd) {
            gameManagerFreeObject.GetComponent<GameManagerFree>().setNextIndex();

        } else if(direction == FwdBwdDirection.Bwd) {
            gameManagerFreeObject.GetComponent<GameManagerFree>().setBeforeIndex();
        }

    }


}
