/*
 * Turns the center point a full circle every wheelSpeed seconds, looping forever with linear ease,
 * so larger values turn slower. Every frame each seat's world rotation is reset to identity so the
 * seats stay level.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FerrisWheel : MonoBehaviour
{
    [SerializeField]
    private float wheelSpeed = 15f;
    [SerializeField]
    private GameObject centerPoint;
    [SerializeField]
    private List<GameObject> seats;


    private void Start()
    {
        centerPoint.transform.DORotate(new Vector3(0, 0, 360), wheelSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    void Update()
    {
        //Keeping seats rotation at 0
        for(int i = 0; i < seats.Count;i++)
        {
            seats[i].transform.rotation = Quaternion.identity;
        }
    }
}
