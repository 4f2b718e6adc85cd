/*
 * Sends the player back to where it stood a few seconds earlier, as tracked by
 * PlayerPositionHistory. Update copies that position only while no return is running, so the
 * target stays fixed during the sequence. MoovePlayerBack waits 2 s, teleports the player, holds
 * the body kinematic for 0.8 s, clears the pitch, then keeps the copy frozen for 8 s more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerReturnerNEW : MonoBehaviour
{
    public PlayerPositionHistory playerPositionHistory;
    
    private Vector3 position4SecondsAgo;

    private Animator _animator;

    private Rigidbody rb;


    /// <summary>
    /// The two counters are equal when no return is in progress. Starting a return adds one to the
    /// first, and finishing adds one to the second.
    /// </summary>
    private int CorutineSTART = 1;

    private int CorutineEND = 1;

    // Start is called before the first frame update
    void Start()
    {

        _animator = GetComponent<Animator>();

        rb = GetComponent<Rigidbody>();

    }

    public IEnumerator MoovePlayerBack()
    {
        CorutineSTART += 1;

        yield return new WaitForSeconds(2);            //возвращение
        transform.position = position4SecondsAgo;
        rb.isKinematic = true;
        _animator.SetBool("isFalling", true);

        yield return new WaitForSeconds(0.8f);
        rb.isKinematic = false;
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);

        yield return new WaitForSeconds(8);              //восстановление
        CorutineEND += 1;

    }

    void Update()
    {

        if (CorutineSTART == CorutineEND)
        {
            position4SecondsAgo = playerPositionHistory.Position4SecondsAgo;
        }
    }
}
