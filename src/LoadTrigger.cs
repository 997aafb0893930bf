/*
 * When an object tagged Load hits an untagged object, it is detached from its parent and this
 * component disables itself, so the release happens only once.
 */
using UnityEngine;

public class LoadTrigger : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
        Debug.Log("Load is secured by Fensania Security Script");
    }
    
    void OnCollisionEnter(Collision collision)
    {
        if ((gameObject.tag == "Load") && (collision.gameObject.tag == "Untagged"))
        {   // conllision with untagged and load
            gameObject.transform.parent = null;
            gameObject.GetComponent<LoadTrigger>().enabled = false;
            Debug.Log("Set parent to world!!!!!!!!!!!!!!");
        }
    }

}
