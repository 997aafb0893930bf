using UnityEngine;

/// <summary>
/// Main menu.
/// </summary>
public class MainMenu : MonoBehaviour 
{
    public string GameIdentification = "Game";
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
