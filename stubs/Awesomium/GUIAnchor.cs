// Stands in for the global GUIAnchor enum of the Awesomium Unity integration (where a web view sits on screen).
public enum GUIAnchor
{
    Center,
    BottomCenter
}
