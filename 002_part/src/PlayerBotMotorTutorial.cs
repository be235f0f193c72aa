/*
 * Uses the bot's probes to guide a tutorial rather than to play. Probes start 2 units ahead and
 * reach to 4, and each find raises a tutorial trigger event in place of a jump. It also owns an
 * on-screen arrow, shown after an obstacle comes into view or when an extra probe finds a gap
 * further ahead, and hidden when the player jumps, jumps again or dies. Trigger subscriptions and
 * the arrow are created in Start and released in OnDestroy.
 */
using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Spawnpool;
using Solmevio.Utils;


public class PlayerBotMotorTutorial : PlayerBotMotor
{
    protected UIWidget m_pArrow;

    protected RenrenorStopwatch m_pWholeCooldown;

    protected void Start()
    {
        // Event of platform transition between the player and how this all event works with tutorial
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnObstacleBecameVisible, OnObstacleBecameVisible);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, OnTutorialPlatformTrigger);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPlayerJump, HideArrow);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnJumpAgain, HideArrow);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPlayerOnDeath, HideArrow);

        SpawnPool arrow_pool = PoolManager.GetInstance().GetPool<SpawnPool>("TutorialArrowPool");

        if (arrow_pool != null)
        {
            GameObject arrow_ui = Object.Instantiate(arrow_pool.GetPrefab()) as GameObject;

            if (arrow_ui != null)
            {
                // The arrow is attached to the HUD and hidden only when the gameplay HUD exists;
                // otherwise it keeps its prefab state.
                m_pArrow = arrow_ui.GetComponentInChildren<UIWidget>(true);

                GameplayHUDWindow gameplayHUD = UIWindowManager.GetWindow<GameplayHUDWindow>();

                if (gameplayHUD != null)
                {
                    gameplayHUD.transform.Reparent(m_pArrow.cachedTransform);
                    m_pArrow.cachedTransform.localPosition = new Vector3(0, -218);

                    SetArrowVisible(false);
                }
            }
        }

        // Started here so the first gap hint can show once the stopwatch has passed 1.
        m_pWholeCooldown = new RenrenorStopwatch();
        m_pWholeCooldown.Start();
    }

    protected void OnDestroy()
    {
        if (m_pArrow != null)
        {
            Destroy(m_pArrow.gameObject);
            m_pArrow = null;
        }

        RenrenorTriggerManager.RemoveEvent(this);
    }

    protected override void CheckObjects()
    {
        // After the base probes, a second gap probe 4 units ahead looks down the capsule height on
        // layer 11 and raises OnFindWhole2 on each physics step it finds nothing there.
        base.CheckObjects();

        // Check for whole tutoral

        Vector3 vec_start = GetPositionFront(4f) + motor.col.center;        
        Vector3 vec_front = GetPositionFront(6f);

        Debug.DrawLine(vec_start, vec_front, Color.blue);

        RaycastHit hit;

        if (!Physics.Raycast(vec_start, -motor.cachedTransform.up, out hit, motor.col.height, 2048) && hit.collider == null)
        {
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, "OnFindWhole2");
        }
    }

    protected override Vector3 GetPosistionStart()
    {
        return GetPositionFront(2f) + motor.col.center;
    }

    protected override Vector3 GetPositionFront()
    {
        return GetPositionFront(4f);
    }

    protected override void OnFindWhole()
    {
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, "OnFindWhole");
    }

    protected override void OnFindObstacle()
    {
        // Reads the collider that the base obstacle linecast has just stored in
        // m_CurrentHitPlatform.
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialObstacle, m_CurrentHitPlatform.collider.name);
    }

    protected override void OnFindPickup()
    {
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, "GetStartTutorial_Part3");
    }

    protected void SetArrowVisible(bool bVisible)
    {
        if (m_pArrow != null)
        {
            m_pArrow.cachedGameObject.SetActive(bVisible);
        }
    }

    protected void OnObstacleBecameVisible(RenrenorTriggerEvent pEvent)
    {
        ObstacleBehaviour pBehaviour = pEvent.GetParam<ObstacleBehaviour>(0);

        if(pBehaviour == null)
            return;

        // air obstacles are not interresting
        if(pBehaviour.name.Contains("Air"))
            return;

        float fShowTime;

        // Moving ground obstacles get the arrow sooner, 0.3 s after coming into view, against 0.8
        // s for others.
        if (pBehaviour.name.StartsWith("GroundMoving"))
        {
            fShowTime = 0.3f;
        }
        else
        {
            fShowTime = 0.8f;
        }
        
        Solmevio.Utils.Scheduler.Execute(() => 
        {                    
            // Checked when the delay ends, so a tutorial that started in the meantime keeps the
            // arrow hidden.
            if(!Tutorial.IsRunning())
            {
                SetArrowVisible(true);
            }
        }, fShowTime);  
    }

    protected void OnTutorialPlatformTrigger(RenrenorTriggerEvent pEvent)
    {
        if(Tutorial.IsRunning())
            return;

        string szEventName = pEvent.GetParam<string>(0);
       
        // Only OnFindWhole2 acts here, and at most once each time the stopwatch passes 1 after the
        // last show; resetting and restarting the stopwatch begins the next wait.
        if (szEventName == "OnFindWhole2")
        {
            if(m_pWholeCooldown.GetTimePast() > 1f)
            {            
                SetArrowVisible(true);

                m_pWholeCooldown.Reset();
                m_pWholeCooldown.Start();                
            }            
        }
    }
    
    protected void HideArrow(RenrenorTriggerEvent pEvent)
    {       
        SetArrowVisible(false);
    }
}
