using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
//for animations
using UnityEngine.Animations;
using UnityEngine;


public class AnimDeactive : MonoBehaviour {

    public void CloseDialog()
    {
        // Needs an Animator on this object with a CloseDialog trigger.
        var anim = GetComponent<Animator>();

        anim.SetTrigger("CloseDialog");

    }

    /// <summary>
    /// Deactivates the game object at the end of the current frame.
    /// </summary>
    public void DeactiveteGO()
    {
        // The coroutine is started by name, so the string must match Delay exactly.
        StartCoroutine("Delay");
    }

    private IEnumerator Delay()
    {
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }


}
