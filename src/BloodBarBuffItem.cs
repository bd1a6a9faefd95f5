/*
 * Holds a buff id and sprite name, and caches its own UISprite at Start.
 */
using UnityEngine;

public class BloodBarBuffItem : MonoBehaviour {

    UISprite _buffSprite; 
	// Use this for initialization
	void Start () {
	    _buffSprite = transform.GetComponent<UISprite>();
	}
    
	
    public int BuffId{get;set;}

    public string BuffSpriteName{get;set;}


}
