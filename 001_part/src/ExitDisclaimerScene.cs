/*
 * Waits on the disclaimer screen for action 4, then has the scene jumper load startScene through
 * the loading scene; the first player also looks up a GUIText for debug output.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ExitDisclaimerScene : MonoBehaviour
{
    public Renderer rnd;
    public int playerNum = 1;
    protected GUIText guiDebug;
    public string startScene="swindonIsland";



    public virtual void Start()
    {
        // Only player 1 looks for the OutPutText object; other players, or a missing object, leave
        // guiDebug null.
        if (playerNum == 1)
        {
            GameObject debugOut = GameObject.Find("OutPutText");
            if (debugOut != null)
                guiDebug = (GUIText)debugOut.GetComponent(typeof(GUIText));
        }

    }




    public virtual void Update()
    {
        // Action 4 leaves for the start scene through the loading screen.
        if (fjButtonControls.GetInstance().GetAction4()) { fjSceneJumper.GetInstance().GoToScene(startScene); }

    }
    public virtual void Main()
    {
    }
}
