using System;
using AppAssets.Scripts;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Serialization;

public class BulbFinish : Finish
{
    [SerializeField]
    private Rigidbody coverterRigidbody;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Pays 10 coins for each battery entering the converter trigger, with no limit per
        // battery.
        coverterRigidbody.OnTriggerEnterAsObservable().Where(collider1 => collider1)
            .Subscribe(collider1 =>
            {
                if (collider1.CompareTag("Battery"))
                    CurrencyMovementHandler.Instance.AddCoins(collider1.transform.position, 10);
            }).AddTo(this);
    }
}
