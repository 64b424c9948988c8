/*
 * Extends Finish, adding coins at the battery's position each time a Battery-tagged collider
 * enters the converter rigidbody's trigger. Each award is 10 coins.
 */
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
        // Subscribes after base.OnEnable, and the subscription is disposed together with this
        // component.
        coverterRigidbody.OnTriggerEnterAsObservable().Where(other => other)
            .Subscribe(other =>
            {
                if (other.CompareTag("Battery"))
                    CurrencyMovementHandler.Instance.AddCoins(other.transform.position, 10);
            }).AddTo(this);
    }
}
