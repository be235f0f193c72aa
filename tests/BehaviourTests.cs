/*
 * Exercises the game's small gameplay behaviours on the EngineHost stub. Objects are built with
 * GameplayScene.Make, messages such as OnTriggerEnter or OnBecameVisible are delivered with
 * SendMessage, and time advances in fixed frames of DT. Each test resets the engine first, so the
 * timings in the assertions follow from frame count times DT. Destroyed objects are detected
 * through Unity's overloaded == null comparison.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Tests in one xUnit collection run one at a time.
/// </summary>
[Collection("Engine")]
public class BehaviourTests
{
	/// <summary>
	/// Fixed step of 0.02 s per frame, so 25 frames make 0.5 s.
	/// </summary>
	const float DT = 0.02f;

	/// <summary>Counts the messages it gets (test receiver).</summary>
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Records, in order, each call of OnSignal and OnValue, which SendMessage finds by name
		/// although they are private.
		/// </summary>
		public List<object> m_lGot = new List<object>();
		void OnSignal() { m_lGot.Add("signal"); }
		void OnValue(object o) { m_lGot.Add(o); }
	}

	static Collider Other(string sTag)
	{
		// Builds the other party of a trigger or collision: a GameObject with the given tag and a
		// BoxCollider.
		GameObject pGo = new GameObject("other");
		pGo.tag = sTag;
		return pGo.AddComponent<BoxCollider>();
	}

	[Fact]
	public void DestroyHelpersAndSpawnerPool()
	{
		EngineHost.Reset();
		DestroyObjectOnTrigger pTrigger = GameplayScene.Make<DestroyObjectOnTrigger>("t", c => c.targetTag = "Player");
		// The tag "Enemy" does not match targetTag, so this object must survive.
		pTrigger.SendMessage("OnTriggerEnter", Other("Enemy"));
		DestroyObjectOnTrigger pDisable = GameplayScene.Make<DestroyObjectOnTrigger>("d", c => { c.targetTag = "Player"; c.DisableOnly = true; });
		pDisable.SendMessage("OnTriggerEnter", Other("Player"));
		DestroyObjectOnCollision pCollision = GameplayScene.Make<DestroyObjectOnCollision>("c", c => c.targetTag = "Player");
		pCollision.SendMessage("OnCollisionEnter", new Collision(Other("Player")));
		DestroyOnStart pOnStart = GameplayScene.Make<DestroyOnStart>("s");
		GameObject pChild = new GameObject("child");
		DestroyObjectTimed pTimed = GameplayScene.Make<DestroyObjectTimed>("timed", c => { c.timeOut = 0.5f; c.detachChildren = true; c.objectToDestroy = c.gameObject; });
		pChild.transform.SetParent(pTimed.transform);
		ParticleSystem pParticles = GameplayScene.Make<CFX_AutoDestructShuriken>("fx").GetComponent<ParticleSystem>();
		pParticles.Play();
		ParticleSystem pKept = GameplayScene.Make<CFX_AutoDestructShuriken>("kept", c => c.OnlyDeactivate = true).GetComponent<ParticleSystem>();
		pKept.Play();

		// One step runs Start and the pending destroys. The disable-only trigger deactivates, the
		// collision target and DestroyOnStart are gone, and the 0.5 s timer is not yet up.
		EngineHost.Step(DT);
		Assert.True(pTrigger != null);
		Assert.False(pDisable.gameObject.activeSelf);
		Assert.True(pCollision == null);
		Assert.True(pOnStart == null);
		Assert.True(pTimed != null);

		// Thirty more frames make 0.62 s in total, past the 0.5 s timeOut; detachChildren leaves
		// the child alive with no parent.
		EngineHost.RunFrames(30, DT);
		Assert.True(pTimed == null);
		Assert.True(pChild != null && pChild.transform.parent == null);
		Assert.True(pParticles != null);
		// The particle objects survive while playing. Once stopped and 30 frames pass, the normal
		// one is destroyed and the OnlyDeactivate one is only deactivated.
		pParticles.Stop();
		pKept.Stop();
		EngineHost.RunFrames(30, DT);
		Assert.True(pParticles == null);
		Assert.True(pKept != null && !pKept.gameObject.activeSelf);

		// Spawned copies go back to their prefab's pool and come out again.
		GameObject pPrefab = new GameObject("pickup");
		pPrefab.AddComponent<DestroyObjectOnTrigger>().targetTag = "Player";
		GameObject pCopy = Spawner.Spawn(pPrefab, new Vector3(1, 2, 3), Quaternion.identity, null);
		Assert.Equal(new Vector3(1, 2, 3), pCopy.transform.position);
		// The prefab's trigger is not set to DisableOnly, yet the spawned copy survives
		// deactivated. The next Spawn of the same prefab hands back that very instance, active
		// again.
		pCopy.SendMessage("OnTriggerEnter", Other("Player"));
		EngineHost.Step(DT);
		Assert.True(pCopy != null);
		Assert.False(pCopy.activeSelf);
		Assert.Same(pCopy, Spawner.Spawn(pPrefab, Vector3.zero, Quaternion.identity, null));
		Assert.True(pCopy.activeSelf);
	}

	[Fact]
	public void ColliderTimerAndReattach()
	{
		EngineHost.Reset();
		// The collider is added disabled inside the setup, so the enabled collider read next shows
		// the timer switched it on.
		DisableColliderTimed pTimer = GameplayScene.Make<DisableColliderTimed>("timer", c => { c.duration = 0.1f; c.gameObject.AddComponent<BoxCollider>().enabled = false; });
		Collider pCollider = pTimer.GetComponent<Collider>();
		Assert.True(pCollider.enabled);
		// Ten frames of 0.02 s are 0.2 s, past the 0.1 s duration, so the collider is off. Setting
		// the component's enabled turns it straight back on.
		EngineHost.RunFrames(10, DT);
		Assert.False(pCollider.enabled);
		pTimer.enabled = true;
		Assert.True(pCollider.enabled);

		GameObject pLoose = new GameObject("loose");
		// The array holds a null entry, which the reattach passes over; deactivating the holder is
		// what moves pLoose under it.
		ReattachObject pReattach = GameplayScene.Make<ReattachObject>("holder", c => c.objectsToReattach = new[] { pLoose, null });
		pReattach.gameObject.SetActive(false);
		Assert.Same(pReattach.transform, pLoose.transform.parent);
	}

	[Fact]
	public void SignalSenderAndTriggerEvent()
	{
		EngineHost.Reset();
		Receiver pReceiver = GameplayScene.Make<Receiver>("receiver");
		ReceiverItem pItem = new ReceiverItem(pReceiver.gameObject);
		pItem.delay = 0.1f;
		// The sender is built with true, and the two sends that follow deliver only one signal;
		// Reset then allows another.
		SignalSender pSender = new SignalSender(pItem, true);
		Receiver pHost = GameplayScene.Make<Receiver>("sender");
		pSender.SendSignals(pHost);
		pSender.SendSignals(pHost);
		Assert.Empty(pReceiver.m_lGot);
		// The 0.1 s delay keeps the receiver empty until frames run; 10 frames (0.2 s) deliver the
		// signal.
		EngineHost.RunFrames(10, DT);
		Assert.Equal(new object[] { "signal" }, pReceiver.m_lGot);
		pSender.Reset();
		pItem.action = "OnValue";
		// With the action changed to OnValue, the extra argument 7 reaches the receiver as the
		// message parameter.
		pSender.SendSignals(pHost, 7);
		EngineHost.RunFrames(10, DT);
		Assert.Equal(new object[] { "signal", 7 }, pReceiver.m_lGot);

		int iCalls = 0;
		TriggerEvent pEvent = GameplayScene.Make<TriggerEvent>("zone", c => { c.TargetTag = "Player"; c.m_TriggerEnterEvent = new UnityEvent(); });
		pEvent.m_TriggerEnterEvent.AddListener(() => iCalls++);
		// Only the "Player" collider invokes the enter event, so iCalls ends at 1.
		pEvent.SendMessage("OnTriggerEnter", Other("Enemy"));
		pEvent.SendMessage("OnTriggerEnter", Other("Player"));
		Assert.Equal(1, iCalls);
	}

	[Fact]
	public void ColourPingPongAndFrameAnimation()
	{
		EngineHost.Reset();
		PingPongColor pPing = GameplayScene.Make<PingPongColor>("ping", c =>
		{
			// An empty shader colour name still drives "_Color", as the reads below show.
			c.colorNameInShader = "";
			c.gameObject.AddComponent<MeshRenderer>();
			c.fromColor = Color.black;
			c.toColor = Color.white;
			c.originalColor = Color.red;
		});
		Material pMaterial = pPing.GetComponent<Renderer>().material;
		Assert.Same(pMaterial, pPing.material);
		// At 0.5 s (25 frames) red is about 0.5 to one decimal, and again at 1.5 s after 50 more
		// frames. Disabling the component restores originalColor.
		EngineHost.RunFrames(25, DT);
		Assert.Equal(0.5f, pMaterial.GetColor("_Color").r, 1);
		EngineHost.RunFrames(50, DT);
		Assert.Equal(0.5f, pMaterial.GetColor("_Color").r, 1);
		pPing.enabled = false;
		Assert.Equal(Color.red, pMaterial.color);

		Sprite[] vSprites = { new Sprite(), new Sprite(), new Sprite() };
		FrameByFrameAnimation pAnim = GameplayScene.Make<FrameByFrameAnimation>("anim", c =>
		{
			c.m_SpriteRenderer = c.gameObject.AddComponent<SpriteRenderer>();
			c.SpriteList = vSprites;
			c.FrameTime = 0.1f;
		});
		// Twelve frames with no OnBecameVisible leave the sprite unset, so the animation waits for
		// visibility.
		EngineHost.RunFrames(12, DT);
		Assert.Null(pAnim.m_SpriteRenderer.sprite);
		pAnim.SendMessage("OnBecameVisible");
		// Six frames are 0.12 s, more than one FrameTime of 0.1 s, so a sprite from the list is
		// set, and six more frames change it.
		EngineHost.RunFrames(6, DT);
		Assert.Contains(pAnim.m_SpriteRenderer.sprite, vSprites);
		Sprite pFirst = pAnim.m_SpriteRenderer.sprite;
		EngineHost.RunFrames(6, DT);
		Assert.NotSame(pFirst, pAnim.m_SpriteRenderer.sprite);
	}

	[Fact]
	public void VisibilityPropsSpinAndGuiForward()
	{
		EngineHost.Reset();
		Transform pFallRoot = new GameObject("fallroot").transform;
		BecameVisibleFall pFall = GameplayScene.Make<BecameVisibleFall>("fall", c => { c.m_Root = pFallRoot; c.m_Animator = c.gameObject.AddComponent<Animator>(); });
		// Becoming visible sets Visible, fires the animator's "OnVisible" trigger and lifts the
		// root to y 4. After 30 frames (0.6 s) it has fallen back to 0.
		pFall.SendMessage("OnBecameVisible");
		Assert.True(pFall.Visible);
		Assert.True(pFall.m_Animator.IsTriggerSet("OnVisible"));
		Assert.Equal(4f, pFallRoot.localPosition.y, 3);
		EngineHost.RunFrames(30, DT);
		Assert.Equal(0f, pFallRoot.localPosition.y, 3);

		Transform pScaleRoot = new GameObject("scaleroot").transform;
		BecameVisibleScale pScale = GameplayScene.Make<BecameVisibleScale>("scale", c => { c.m_Root = pScaleRoot; c.ScaleTo = 2f; });
		// The scale root is still about 1 after 0.2 s and reaches ScaleTo 2 by 0.6 s.
		pScale.SendMessage("OnBecameVisible");
		EngineHost.RunFrames(10, DT);
		Assert.Equal(1f, pScaleRoot.localScale.x, 1);
		EngineHost.RunFrames(20, DT);
		Assert.Equal(2f, pScaleRoot.localScale.x, 3);

		ParticleSystem pParticles = null;
		BecameVisibleMove pMove = GameplayScene.Make<BecameVisibleMove>("walker", c =>
		{
			c.CachedTransform = c.transform;
			// Equal minimum and maximum velocity fix the walk at -2 on x.
			c.VelocityMin = c.VelocityMax = new Vector3(-2f, 0f, 0f);
			c.m_WalkStartWait = 0.5f;
			pParticles = c.gameObject.AddComponent<ParticleSystem>();
			c.gameObject.AddComponent<PlayParticlesOnVisible>().becameVisible = c;
		});
		Spin pSpin = GameplayScene.Make<Spin>("spin", c => { c.becameVisible = pMove; c.spin = new Vector3(0f, 0f, 90f); });
		// Before pMove becomes visible, the spin stays at 0.
		EngineHost.RunFrames(10, DT);
		Assert.Equal(0f, pSpin.transform.localEulerAngles.z, 3);
		pMove.SendMessage("OnBecameVisible");
		// Twenty frames are 0.4 s, still inside the 0.5 s m_WalkStartWait, so there is no movement
		// and no particles.
		EngineHost.RunFrames(20, DT);
		Assert.Equal(0f, pMove.transform.position.x, 3);
		Assert.Equal(0, pParticles.particleCount);
		// After 1.4 s in all, the walk has run 0.9 s at -2 per second, giving x about -1.8. The
		// spin at 90 degrees per second over 1.4 s gives about 126.
		EngineHost.RunFrames(50, DT);
		Assert.InRange(pMove.transform.position.x, -1.9f, -1.7f);
		Assert.Equal(1, pParticles.particleCount);
		Assert.InRange(pSpin.transform.localEulerAngles.z, 120f, 130f);
		pMove.SendMessage("OnBecameInvisible");
		Assert.False(pMove.Visible);

		int iButtons = 0;
		GameManager.OnGUIButton += () => iButtons++;
		// With Trigger.OnRelease, neither OnClick nor a press counts; only the release,
		// OnPress(false), raises GameManager.OnGUIButton once.
		ForwardGuiButtonToGameManager pForward = GameplayScene.Make<ForwardGuiButtonToGameManager>("button", c => c.trigger = ForwardGuiButtonToGameManager.Trigger.OnRelease);
		pForward.SendMessage("OnClick");
		pForward.SendMessage("OnPress", true);
		pForward.SendMessage("OnPress", false);
		Assert.Equal(1, iButtons);
	}
}
