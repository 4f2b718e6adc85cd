/*
 * A coroutine that waits two seconds and then lifts this object 15 units. It does nothing until a
 * caller starts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerReturnerARMATURE : MonoBehaviour
{
    
    public IEnumerator MoovePlayerUp()
    {
        yield return new WaitForSeconds(2);            //подниматель
        transform.position += new Vector3(0, 15, 0);
    }
}
