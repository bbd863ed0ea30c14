/*
 * Fires the Animator's Idle trigger once 10 seconds have passed, then again after each random wait
 * of 10 to 20 seconds, counted down in Update.
 */
using UnityEngine;

public class PlayAnimationRandom : MonoBehaviour
{
    #region PRIVATE_VARIABLES
    /* Animator */
    private Animator _animator;

    /* Anim Delay Time */
    private float _delayTime;
    #endregion

    #region MONOBEHAVIOUR_METHODS

    private void Start()
    {
        _animator = GetComponent<Animator>();
        _delayTime = 10f;
    }

    private void Update()
    {
        if (_delayTime > 0f)
        {
            _delayTime -= Time.deltaTime;
        }
        else
        {
            _animator.SetTrigger("Idle");
            _delayTime = Random.Range(10f, 20f);
        }
    }
    #endregion
}
