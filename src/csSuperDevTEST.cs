/*
 * Counts down per-key float timers every frame, removes a key once its time reaches zero and then
 * calls ChangeState for that key. GetHeroAnyTime reads the time left on a key. The add, save and
 * load methods have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSuperDevTEST : MonoBehaviour {

    private Dictionary<string, float> container = new Dictionary<string, float>();

	// Use this for initialization
	void Start () {
	
	}

    void Update()
    {
        foreach (string key in container.Keys)
        {
            // Each timer loses the frame's elapsed time; a value at or below 0 ends it.
            float value = container[key] - Time.deltaTime;

            if (value <= 0.0f)
            {
                container.Remove(key);
                ChangeState(key);
            }

            else
            {
                container[key] = value;
            }
        }
    }

    public void ChangeState(string _key)
    {

    }

    public float GetHeroAnyTime(string _key)
    {
        // An unknown key reports 0, the same as an expired timer.
        if(!container.ContainsKey(_key))
        {
            return 0;
        }
        return container[_key];
    }

    public void AddHeroTime(string _key , float _time)
    {
        
    }

    public void SaveDataTimeXML()
    {
       
    }

    public void LoadDataTimeXML()
    {
        
    }
}
