/*
 * On click, calls catchStart on the MoveFurusoma of each listed object whose own active flag is
 * set. A parent's state is not checked, inactive objects are skipped, and every active one needs a
 * MoveFurusoma component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
public class CatchTestButton : MonoBehaviour {
	public GameObject[] gameObjects;
   void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onClicked);
        
    }
    
    void Update()
    {
    }
 
    protected virtual void onClicked()
    {
		// オブジェクトの数だけ実行
		for(int i=0;i<gameObjects.Length ;i++) {
			if(gameObjects[i].activeSelf == true ) {
				// クリックされたので、虜にする
	            MoveFurusoma movefurusoma = gameObjects[i].GetComponent<MoveFurusoma>();
	            movefurusoma.catchStart();                
			}
		}
        
    }
}
