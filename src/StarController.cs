/*
 * Every 7 to 10 seconds, picks one random child star and emits three particles from a
 * ParticleSystem on or under it. This repeats while the object stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarController : MonoBehaviour
{

    IEnumerator pickStarToShine()
    {
        while (true)
        {
            Transform trans = this.transform.GetChild(UnityEngine.Random.Range(0, this.transform.childCount));
            trans.GetComponentInChildren<ParticleSystem>().Emit(3);
            yield return new WaitForSeconds(UnityEngine.Random.Range(7f, 10f));
        }
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(pickStarToShine());
    }

    // Update is called once per frame
    void Update()
    {

    }
}
