/*
 * An animated pointer hand. Start plays the Animator state named after type. LateUpdate pins the
 * hand to target plus offsetTarget each frame, after other movement has run, and leaves it in
 * place while target is unset.
 */
using UnityEngine;
using System;

public class HandTutorial : MonoBehaviour
{
  public Type type;

  public enum Type
  {
    Tap,
    LeftToRight
  }

  public Transform target;
  public Vector3 offsetTarget;

  // Use this for initialization
  void Start()
  {
    switch (type)
    {
      case Type.Tap:
        GetComponent<Animator>().Play("Tap");
        break;
      case Type.LeftToRight:
        GetComponent<Animator>().Play("LeftToRight");
        break;
    }
  }

  private void LateUpdate()
  {
    if (target)
    {
      transform.position = target.position + offsetTarget;
    }
  }
}
