/*
 * Loads a scene asset bundle from a fixed file path at Start; load then replaces the current scene
 * with the bundle's first scene, which must exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BotaoIniciar : MonoBehaviour {

    private AssetBundle myLoadedAssetBundle;
    private string[] scenePaths;

    private void Start()
     {
        myLoadedAssetBundle = AssetBundle.LoadFromFile("Assets/AssetBundles/scenes");
        scenePaths = myLoadedAssetBundle.GetAllScenePaths();
     }

	// Update is called once per frame
	void Update () {
	}

     public void load()
     {
        Debug.Log("Scene2 loading: " + scenePaths[0]);
        SceneManager.LoadScene(scenePaths[0], LoadSceneMode.Single);
     }


}
