/*
 * Pops the object up to a uniform scale in a quarter second on Start and turns it toward the main
 * camera every physics step. HideImage shrinks it away and then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class AdviceImage : MonoBehaviour
{
    [SerializeField] private float scale = 40f;
    
    [SerializeField] private float zRotation;
    private void Start()
    {
        ShowImage();
    }

    private void FixedUpdate()
    {
        RotateImageToCamera();
    }

    private void RotateImageToCamera()
    {
        Quaternion lookRotation = Quaternion.LookRotation(Camera.main.transform.position - transform.position);
        // Only the x and y angles of the look direction are used; z keeps the object's current
        // world z angle.
        transform.localRotation = Quaternion.Euler(lookRotation.eulerAngles.x, lookRotation.eulerAngles.y, transform.eulerAngles.z);
    }
    


    private void ShowImage()
    {
        transform.DOScale(new Vector3(scale, scale, scale), .25f);
    }
    
    public void HideImage()
    {
        transform.DOScale(0, .5f).OnComplete(() => Destroy(gameObject));
    }
}
