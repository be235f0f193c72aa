/*
 * Positions the gameplay camera each frame. Its x tracks the player's x plus an offset, while its
 * y follows a Catmull-Rom curve through board points of the current platforms. Each LateUpdate
 * rebuilds four control points by walking the platform about to be destroyed and then the queued
 * platforms, subdividing long segments and stopping once the segment holding the player's x and
 * one further point are found. Floor transition events pause and resume following, and player hit
 * and grounding events start shake and punch effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayCamera : MonoBehaviour
{
  public Vector3 offset;
  [SerializeField]
  private Camera m_pCamera;
  public float lerpSpeed = 5.0f;
  private MovementMotor player;
  private bool m_bUpdatingCamera = true;

  [Header("Camera effects")]
  public CameraEffectParams ShakeOnHit = new CameraEffectParams
  {
      Mag = Vector3.one,
      Force = 1.0f,
      Time = 0.2f
  };
  public CameraEffectParams PunchOnGround = new CameraEffectParams
  {
      Mag = new Vector3(0, -0.1f, 0),
      Force = 0.0f,
      Time = 0.5f
  };
  /// <summary>
  /// Holds the running shake, so further hits start no new shake until its completion callback
  /// clears this field.
  /// </summary>
  private Shake m_pLastShake = null;

  [System.Serializable]
  public struct CameraEffectParams
  {
      public Vector3 Mag;
      public float Force;
      public float Time;
  }

  private static GameplayCamera _instance;
  protected Transform _cachedTransform;
  public Animator ReadyGoAnim;

  public static GameplayCamera Instance 
  {
      get
      {
          if( _instance == null )
          {
              _instance = (GameplayCamera) FindObjectOfType(typeof(GameplayCamera));
          }   
          return _instance;
      }
  }


  public Transform cachedTransform 
  {
      get 
      {
          if (_cachedTransform == null) 
          {
              _cachedTransform = transform;
          }
          
          return _cachedTransform;
      }
  }

  public Camera Camera
  {
      get
      {
          if( m_pCamera == null )
          {
              m_pCamera = GetComponent<Camera>();
          }
          return m_pCamera;
      }
      set { m_pCamera = value; }
  }

  void Awake()
  {
      // Assigning here makes Instance return this camera without a scene search.
      _instance = this;
      player = GameManager.Player.MovementMotor;
      FloorTransition.OnStateChanged += FloorTransition_OnStateChanged;
      GameManager.OnPlayerHit += GameManager_OnPlayerHit;
      GameManager.OnPlayerGrounded += GameManager_OnPlayerGrounded;
      GameCycle.OnGameLoaded += GameCycle_OnGameLoaded;
  }

  void OnDestroy()
  {
      FloorTransition.OnStateChanged -= FloorTransition_OnStateChanged;
      GameManager.OnPlayerHit -= GameManager_OnPlayerHit;
      GameManager.OnPlayerGrounded -= GameManager_OnPlayerGrounded;
      GameCycle.OnGameLoaded -= GameCycle_OnGameLoaded;
  }

  void Start()
  {
      float cameraPos = player.cachedTransform.position.x + offset.x;
      float heightPos = player.cachedTransform.position.y + offset.y;
      // The z offset is subtracted, not added: a player at z 0 with offset z 10 puts the camera at
      // z -10.
      float distance = player.cachedTransform.position.z - offset.z;

      cachedTransform.position = new Vector3(cameraPos, heightPos, distance);

      Camera.transparencySortMode = TransparencySortMode.Orthographic;
  }

  void LateUpdate()
  {
      // The camera holds still while a floor transition is running, and only follows once the
      // transition state is back to None.
      if( FloorTransition.GetTransitionState() == FloorTransition.TransitionState.None )
      {
          updateControlPointsWithCurrentPlatform();
          UpdatePosition(false);
      }
  }

  #region Path Research

  /// <summary>
  /// Catmull-Rom control points: the curve runs from a to b, with beforeA and afterB shaping its
  /// slopes. lerpBetweenAB is the player's fraction of the way from a.x to b.x.
  /// </summary>
  Vector3 a, b, beforeA, afterB;
  float lerpBetweenAB;
  float mPlayerXToFind;
  bool  mIsPointsFound;
  bool  mFirstPoint;
  bool  mIsEnd;

  /// <summary>
  /// Starts a new search for the player's current x; it must run before any points are inserted for
  /// the frame.
  /// </summary>
  void CurveFinderResetPoint()
  {
      mPlayerXToFind = player.cachedTransform.position.x;
      mFirstPoint = true;
      mIsPointsFound = false;
      mIsEnd = false;
  }

  /// <summary>
  /// Each new point shifts a sliding window beforeA, a, b. The first point fills all four slots, so
  /// a single point gives a flat curve. Once the player's x lies within a.x..b.x, exactly one more
  /// point becomes afterB and later inserts are ignored.
  /// </summary>
  void CurveFinderInsertPoint(Vector3 newPoint)
  {
      if (mIsEnd)
          return;

      if (mFirstPoint)
      {
          a = newPoint;
          beforeA = newPoint;
          b = newPoint;
          afterB = newPoint;
          mFirstPoint = false;
          return;
      }

      if (mIsPointsFound)
      {
          afterB = newPoint;
          mIsEnd = true;
          return;
      }
      else
      {
          beforeA = a;
          a = b;
          b = newPoint;
          if (mPlayerXToFind >= a.x && mPlayerXToFind <= b.x)
          {
              // Example: a.x 10, b.x 20 and player x 14 give 0.4.
              lerpBetweenAB = (mPlayerXToFind - a.x) / (b.x - a.x);
              mIsPointsFound = true;
          }
      }
  }

  /// <summary>
  /// If the points ran out before a follow-up point was found, afterB repeats b. If the player's x
  /// was never bracketed, lerpBetweenAB keeps its previous value.
  /// </summary>
  void CurveFinderFinish()
  {
      if (!mIsEnd)
      {
          afterB = b;
          mIsEnd = true;
      }
  }

  /// <summary>
  /// Segments longer than 5 units are split before insertion, so the window holds closer points
  /// around the player.
  /// </summary>
  void CurveFinderLineSplitter(Vector3 newPoint)
  {
      if (mFirstPoint)
      {
          CurveFinderInsertPoint(newPoint);
          return;
      }

      float maxDistance = 5.0f;

      Vector3 start = b;
      Vector3 end   = newPoint;
      float howbig = Vector3.Distance(start, end);
      float howmany = howbig / maxDistance;
      if (howmany > 1.0f )
      {
        // Example: a 12-unit segment gives howmany 2.4 and howManyPoints 3, so i 1 and 2 insert
        // the midpoint (lerp 0.5) and the end (lerp 1.0). The start is already b.
        int howManyPoints = Mathf.CeilToInt(howmany);
        for (int i = 1; i < howManyPoints; ++i)
        {
            float lerpVal = (float)i / (float)(howManyPoints-1);
            Vector3 insertedVect = Vector3.Lerp(start, end, lerpVal);
            
            CurveFinderInsertPoint(insertedVect);
            if (mIsEnd)
                return;
        }
      }
      else
      {
        CurveFinderInsertPoint(newPoint);
        return;
      }
  }

  void updateControlPointsWithCurrentPlatform()
  {
      List<PlatformPosition> platformQueue = PlatformManager.PlatformQueue;

      CurveFinderResetPoint();

      if (PlatformManager.PlatformToBeDestroyed != null)
      {
          PlatformPosition lastPlatformPosition = PlatformManager.PlatformToBeDestroyed.GetComponent<PlatformPosition>();
          // Returning here skips CurveFinderFinish, and the reset does not touch a, b, beforeA or
          // afterB, so the previous frame's control points stay in use.
          if (lastPlatformPosition == null)
              return;
          List<Transform> lastQueryBoardTransformsList = lastPlatformPosition.queryBoardTransformsList;
          foreach (Transform lastTransformHeight in lastQueryBoardTransformsList)
          {
              CurveFinderLineSplitter(lastTransformHeight.position);
              if (mIsEnd)
                  break;
          }
      }

      foreach (PlatformPosition platformPosition in platformQueue)
      {
          List<Transform> queryBoardTransformsList = platformPosition.queryBoardTransformsList;
          foreach (Transform transformHeight in queryBoardTransformsList)
          {
              CurveFinderLineSplitter(transformHeight.position);
              if (mIsEnd)
                  break;
          }
          // The break is needed at both loop levels to stop the walk as soon as afterB is set.
          if (mIsEnd)
              break;
      }

      CurveFinderFinish();
  }

  /// <summary>
  /// Evaluates one axis of a uniform Catmull-Rom segment: t 0 returns P1 and t 1 returns P2. For
  /// example, heights 0, 0, 10, 10 at t 0.5 give 5.
  /// </summary>
  float splineCatmullRom(float P0, float P1, float P2, float P3, float t)
  {
      return 0.5f * ((2.0f * P1) + (P2 - P0) * t + (2.0f * P0 - 5.0f * P1 + 4.0f * P2 - P3) * t * t + (3.0f * P1 - P0 - 3.0f * P2 + P3) * t * t * t);
  }

  #endregion

  /// <summary>
  /// Runs when the game loads: rotation is cleared and the position is reapplied from the current
  /// control points.
  /// </summary>
  public void Reset()
  {
      cachedTransform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
      UpdatePosition(true);
  }

  void UpdatePosition(bool forceUpdate)
  {
      // This flag is false while a floor transition runs, so neither LateUpdate nor Reset moves
      // the camera then.
      if (!m_bUpdatingCamera)
          return;
      Vector3 cameraPos = cachedTransform.position; 

      cameraPos.x = player.cachedTransform.position.x + offset.x;
      cameraPos.y = splineCatmullRom(beforeA.y, a.y, b.y, afterB.y, lerpBetweenAB) + offset.y;

      cachedTransform.position = cameraPos;
  }

    void FloorTransition_OnStateChanged(FloorTransition.TransitionState state)
    {
        switch(state)
        {
            // Initialized stops camera following. Finished restarts it and, in special mode, fires
            // the ready-go animation's Go trigger.
            case FloorTransition.TransitionState.Initialized:
                m_bUpdatingCamera = false;
                   break;
            case FloorTransition.TransitionState.Finished:
            m_bUpdatingCamera = true;
            if (GameCycle.IsSpecialMode)
            {
                ReadyGoAnim.gameObject.SetActive(true);
                ReadyGoAnim.SetTrigger("Go");
            }
                break;
            default: break;
        }
    }

    void GameManager_OnPlayerGrounded()
    {
        // A zero y magnitude turns the landing punch off; only the y component is tested.
        if (PunchOnGround.Mag.y != 0)
        {
            PunchPosition.Do(Camera.gameObject, PunchOnGround.Mag, PunchOnGround.Time, 0f, null, null);
        }
    }

    void GameCycle_OnGameLoaded()
    {
        Reset();
    }

  void GameManager_OnPlayerHit()
  {
      if (m_pLastShake == null)
      {
          // The completion callback restores the camera's local scale to one and clears the guard,
          // so the next hit can shake again.
          m_pLastShake = Shake.Do(Camera.gameObject, ShakeOnHit.Mag, ShakeOnHit.Force, ShakeOnHit.Time, 0f, null, delegate { Camera.transform.localScale = Vector3.one; m_pLastShake = null; });
      }
  }
}
