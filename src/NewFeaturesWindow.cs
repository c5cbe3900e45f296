/*
 * Window that registers itself as a static instance in Awake and does nothing extra when opened.
 */
using UnityEngine;

public class NewFeaturesWindow : Window
{

    public static NewFeaturesWindow instance
    {
        get; private set;
    }

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }


    public override void OnOpen()
    {
        
    }
}
