/*
 * Base for coroutine animations that callers run, check through Done, or finish at once with Skip.
 */
using UnityEngine;
using System.Collections;

public abstract class IAnimation
{
	protected float delta = 0.02f;
    public int updateSeconds;

    protected bool done = false;
    public bool Done
    {
        get { return done; }
    }
    public abstract IEnumerator Animate();

    public abstract void Skip();
}
