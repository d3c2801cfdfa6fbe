// Plain stand-in of the analytics service: design events go to the console.
using UnityEngine;

public class GAManager : SingeltonBase<GAManager>
{
    public void LogDesignEvent(string eventName)
    {
        Debug.Log("Design event: " + eventName);
    }
}
