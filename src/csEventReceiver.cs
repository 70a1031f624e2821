/*
 * Base receiver whose virtual Listener takes tagged events; by default it ignores them.
 */
using System.Collections.Generic;
using UnityEngine;

public class csEventReceiver : MonoBehaviour
{
    public virtual void Listener(string _tag="", Dictionary<string, string> _info = null, Transform _transform = null)
    {
    }
}
