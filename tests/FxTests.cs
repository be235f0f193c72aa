/*
 * Checks the power-up lifecycle and the effects that follow it. Dash activation drives the HUD
 * energy bar and a finish callback that fires once. DashFX and BootsFX show and hide meshes around
 * a dash, and HealthFX reacts to damage. Objects come from GameplayScene.Make, so their fields are
 * set before they wake.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FxTests
{
	const float DT = 0.02f;

	[Fact]
	public void PowerUpSwitchActivatesWithHudBarAndFinishesOnce()
	{
		EngineHost.Reset();
		GameplayHUDWindow pHud = UIWindowManager.GetWindow<GameplayHUDWindow>(true);
		// A fresh PowerBar is set up inactive, so the test can see Activate switch it on.
		pHud.energy = new GameObject("energy").AddComponent<GameplayHUDWindow.PowerBar>();
		pHud.energy.gameObject.SetActive(false);
		Dash pDash = GameplayScene.Make<Dash>("dash", c => { c.powerUpName = PowerUpName.Dash; c.m_UsesEnergyBar = true; });
		Assert.False(pDash.gameObject.activeSelf);

		int iDashEvents = 0, iFinished = 0;
		GameManager.OnPlayerDashEnabled += () => iDashEvents++;
		// Activate takes the value, the duration and a finish callback, which show up as
		// PowerupValue 30, PowerupTime 3 and one dash event.
		pDash.Activate(30f, 3f, p => iFinished++);
		Assert.True(pDash.IsEnabled);
		Assert.Equal(30f, pDash.PowerupValue);
		Assert.Equal(3f, pDash.PowerupTime);
		Assert.Equal(1, iDashEvents);
		Assert.True(pHud.energy.gameObject.activeSelf);
		pDash.UpdatePowerBarHUD(0.25f);
		Assert.Equal(0.25f, pHud.energy.Value);

		pDash.Deactivate();
		// The second Deactivate is ignored: the finish count stays at 1.
		pDash.Deactivate();
		Assert.Equal(1, iFinished);
		Assert.False(pDash.IsEnabled);
		Assert.False(pHud.energy.gameObject.activeSelf);

		// Cancel finishes too but leaves the bar as it is.
		pDash.Activate(1f, 1f, p => iFinished++);
		pDash.Cancel();
		Assert.Equal(2, iFinished);
		Assert.True(pHud.energy.gameObject.activeSelf);
	}

	[Fact]
	public void EffectsFollowPowerUpDashAndDamage()
	{
		EngineHost.Reset();
		PlayerMesh pMesh = GameplayScene.Make<PlayerMesh>("mesh");
		Dash pDash = GameplayScene.Make<Dash>("dash", c => c.powerUpName = PowerUpName.Dash);
		GameObject pComet = new GameObject("comet");
		DashFX pDashFx = GameplayScene.Make<DashFX>("dashfx", c => { c.powerUp = pDash; c.comet = pComet; c.playerMesh = pMesh; });
		Assert.False(pComet.activeSelf);

		ChargedPowerUp pBoots = GameplayScene.Make<ChargedPowerUp>("boots");
		GameObject pLeft = new GameObject("left"), pRight = new GameObject("right");
		BootsFX pBootsFx = GameplayScene.Make<BootsFX>("bootsfx", c => { c.powerUp = pBoots; c.dash = pDash; c.leftMesh = pLeft; c.rightMesh = pRight; });

		// Boots show the left mesh. A dash then hides the boots and the player mesh and shows the
		// comet, and ending the dash restores all three.
		pBoots.Activate(1f, 5f);
		Assert.True(pLeft.activeSelf);
		pDash.Activate(30f, 1f);
		Assert.True(pComet.activeSelf);
		Assert.False(pMesh.Visible);
		Assert.False(pLeft.activeSelf);
		pDash.Deactivate();
		Assert.False(pComet.activeSelf);
		Assert.True(pMesh.Visible);
		Assert.True(pLeft.activeSelf);

		// Boots that ended during a dash stay hidden after it.
		pDash.Activate(30f, 1f);
		pBoots.Deactivate();
		pDash.Deactivate();
		Assert.False(pLeft.activeSelf);

		// A hit flashes the colour for `time` seconds and leaves particles on the player.
		Health pHealth = GameplayScene.Make<Health>("player");
		GameObject pFlash = new GameObject("flash");
		PingPongColor pColor = pFlash.AddComponent<PingPongColor>();
		HealthFX pHealthFx = GameplayScene.Make<HealthFX>("healthfx", c =>
		{
			c.health = pHealth; c.playerMesh = pMesh; c.colorChanger = pColor; c.particles = new GameObject("hit"); c.time = 0.5f;
		});
		// Starts disabled, so the check after Damage proves the hit enabled it.
		pHealthFx.enabled = false;
		GameCycle.playing = true;
		pHealth.Damage();
		Assert.True(pHealthFx.enabled);
		Assert.True(pFlash.activeSelf);
		Assert.Equal(1, pHealthFx.transform.childCount);
		// Thirty frames of 0.02 s give 0.6 s, past the 0.5 s time, so the flash has ended and
		// HealthFX has disabled itself.
		EngineHost.RunFrames(30, DT);
		Assert.False(pHealthFx.enabled);
		Assert.False(pFlash.activeSelf);
	}
}
