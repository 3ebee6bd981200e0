/*
 * Opens the trial rules panel under the UI root and closes it through an IView wrapper when its
 * close button is tapped, playing a confirm sound first.
 */
using UnityEngine;

public class TrialRuleView : MonoBehaviour {

    public GameObject CloseBtn;
    private IView view;

    void Awake()
    {
        // The View wrapper is built in Awake so that OnClose can always call Close on it.
        view = new View(gameObject);
        UIEventListener.Get(CloseBtn).onClick += OnClose;
    }
    
    public static void Create()
    {
        GameObject parent = GameObject.Find("UI Root");
        if (parent == null)
        {
            Util.LogError("UI Root not found.");
            return;
        }

        GameObject prefab = Resources.Load("UI/Trial/TrialRulePanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load TrialRulePanel prefab");
            return;
        }

        GameObject go = NGUITools.AddChild(parent, prefab);
        if (go == null)
        {
            Util.LogError("could not instantiate TrialRulePanel");
            return;
        }
    }

    void OnClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        view.Close();
    }

	void Start ()
    {
	
	}
	
	void Update () {
	
	}
}
