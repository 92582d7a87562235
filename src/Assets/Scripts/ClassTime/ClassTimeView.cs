/*
 * Runs a classroom minigame in which the player holds on "talkCollider" to chat while the teacher
 * periodically looks up. Update drives three loops: a teacher cycle that waits 3–5 s, shows a
 * blinking tip, then sends a light-eyes sprite that sets m_lightBegin; a 30-second countdown; and
 * a chat bar whose fills add to a total out of 10. Talking while m_lightBegin is set costs one of
 * three hp. ReInfoGame clears the shared state whenever a round ends, and ResetGame restores hp
 * and restarts after a countdown.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClassTimeView : CommonViewManager
{
	public SpriteRenderer bgSr;

	public Animator classAnimator;

	public Animator teacherAnimator;

	private bool m_isTalking;

	private bool m_fingerDown;

	/// <summary>
	/// Seconds left in the round; ReInfoGame restores it to 30.
	/// </summary>
	private float m_resetTime = 30f;

	/// <summary>
	/// Fill of the current chat bar from 0 to 1; -1 means the next bar has not started.
	/// </summary>
	private float m_progressTimeCur = -1f;

	private bool m_isGameStart;

	private bool m_isGamePause;

	private float m_waitTime;

	/// <summary>
	/// Teacher cycle clock: 0 starts a new wait, positive counts up, -1 pauses the cycle while the
	/// teacher looks up.
	/// </summary>
	private float m_waitCurTime;

	public Transform tipTrans;

	public Transform lightEyesTrans;

	/// <summary>
	/// Overall progress from 0 to 1, re-applied to the UI whenever play starts or resumes.
	/// </summary>
	private float mclipValue;

	private float m_progressTimeWait;

	private float m_totalCur;

	private float m_totalCount = 10f;

	public Transform teacherTrans;

	/// <summary>
	/// Set only while the light-eyes sprite is fully out; talking then counts as being caught.
	/// </summary>
	private bool m_lightBegin;

	private bool m_isOver;

	private int m_hp = 3;

	public Transform hp1Trans;

	public Transform hp2Trans;

	public Transform hp3Trans;

	public override void PreLoad()
	{
		bgSr.sprite = ResManager.Instance.GetAsset("Lv3/classroombg.png", ResManager.AssetPath.StreamingAssets).sprite;
	}

	public override void StartUp()
	{
		ClassTimeController.Instance.ui.ShowBegin();
	}

	private void HpScale(Transform hpTrans)
	{
	}

	public void RealStart()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop");
		// Play begins only after the player confirms; the teacher flies in, then a countdown runs
		// before m_isGameStart is set.
		ConfirmPopUpByYesController.CreateAlert().Show("Chat with your classmates and be careful not be caught by your teacher.", delegate(bool resut)
		{
			if (resut)
			{
				teacherAnimator.Play("teach_lookup_copy");
				AudioManager.Instance.PlaySoundEffect("Tools/fly");
				ToolFly(teacherTrans, new Vector3(0.25f, 1.46f, 0f), delegate
				{
					ClassTimeController.Instance.ui.ShowCountDown(delegate
					{
						// Marks that the first start has happened, so RePauseGame only resumes
						// instead of repeating this sequence.
						m_isGamePause = true;
						FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
						teacherAnimator.Play("teach_talk");
						m_isGameStart = true;
						ClassTimeController.Instance.ui.ShowProgress(true);
						ClassTimeController.Instance.ui.SetProgress(mclipValue);
					});
				});
			}
		});
	}

	private void OnUp(SpriteLayerInputManager.TouchEvent evt)
	{
		if (!m_isGameStart || evt.pressObject == null || !evt.pressObject.name.Equals("talkCollider"))
		{
			return;
		}
		if (m_fingerDown)
		{
			m_fingerDown = false;
		}
		if (m_isTalking)
		{
			FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
			m_progressTimeCur = -1f;
			classAnimator.Play("classroom_breath");
			m_isTalking = false;
			ClassTimeController.Instance.ui.HideGameProgress();
		}
	}

	private void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
		// m_fingerDown blocks new presses while a catch is being played out.
		if (!m_isGameStart || evt.pressObject == null || !evt.pressObject.name.Equals("talkCollider") || m_fingerDown)
		{
			return;
		}
		if (!m_isTalking)
		{
			FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), false);
			m_progressTimeCur = -1f;
			classAnimator.Play("classroom_alex");
			m_isTalking = true;
			if (!m_lightBegin)
			{
				ClassTimeController.Instance.ui.ShowGameProgress();
			}
			else
			{
				FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), false);
			}
		}
	}

	private void Update()
	{
		TeacherCheak();
		TimeCheack();
		// The chat bar freezes while m_fingerDown is set, so no progress is made during a catch.
		if (!m_fingerDown)
		{
			ProgressTimeCheack();
		}
	}

	private void TeacherCheak()
	{
		if (!m_isGameStart)
		{
			return;
		}
		// Checked every frame, but BeRInfoGame clears m_lightBegin at once, so each catch costs
		// only one hp.
		if (m_isTalking && m_lightBegin)
		{
			AudioManager.Instance.PlaySoundEffect("Tools/found");
			BeCheacked();
		}
		// Skipped while m_waitCurTime is -1, i.e. until the 5-second timer below sets it back to
		// 0.
		if (!(m_waitCurTime < 0f))
		{
			if (m_waitCurTime == 0f)
			{
				m_waitTime = UnityEngine.Random.Range(3f, 5f);
			}
			m_waitCurTime += Time.deltaTime;
			// Tip shows once 1.5 s remain; with a 4 s wait it appears at 2.5 s.
			if (m_waitTime - m_waitCurTime <= 1.5f && !tipTrans.gameObject.activeSelf)
			{
				tipTrans.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
				tipTrans.gameObject.SetActive(true);
				tipTrans.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).SetLoops(-1, LoopType.Yoyo);
			}
			if (m_waitCurTime >= m_waitTime)
			{
				m_waitCurTime = -1f;
				teacherAnimator.Play("teach_lookup");
				tipTrans.GetComponent<SpriteRenderer>().DOKill();
				tipTrans.gameObject.SetActive(false);
				tipTrans.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
				StopAllCoroutines();
				// After 1.47 s the eyes grow in over 0.5 s, so the danger window opens about 2 s
				// after the look-up.
				AfterTime(1.47f, delegate
				{
					lightEyesTrans.localPosition = new Vector3(0.25f, 2.7f, 0f);
					lightEyesTrans.localScale = Vector3.zero;
					lightEyesTrans.gameObject.SetActive(true);
					lightEyesTrans.DOKill();
					FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), false);
					AudioManager.Instance.PlaySoundEffect("Tools/eye", 2f);
					lightEyesTrans.DOLocalMove(new Vector3(0.19f, -0.3f, 0f), 0.5f);
					lightEyesTrans.DOScale(Vector3.one * 0.72f, 0.5f).OnComplete(delegate
					{
						m_lightBegin = true;
					});
				});
				// At 5 s the eyes retract and m_lightBegin clears when the 0.5 s scale ends.
				AfterTime(5f, delegate
				{
					lightEyesTrans.DOKill();
					lightEyesTrans.DOLocalMove(new Vector3(0.3f, -0.3f, 0f), 1.47f);
					lightEyesTrans.DOScale(new Vector3(0f, 0.72f, 0.72f), 0.5f).OnComplete(delegate
					{
						m_lightBegin = false;
						lightEyesTrans.gameObject.SetActive(false);
						lightEyesTrans.localPosition = new Vector3(0.25f, 2.7f, 0f);
						if (!m_isTalking)
						{
							FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
						}
					});
				});
				// Restarts the teacher wait cycle at the same time the eyes start retracting.
				AfterTime(5f, delegate
				{
					m_waitCurTime = 0f;
					teacherAnimator.Play("teach_talk");
				});
			}
		}
	}

	private void TimeCheack()
	{
		if (m_isGameStart && m_resetTime > 0f)
		{
			m_resetTime -= Time.deltaTime;
			if (m_resetTime <= 0f)
			{
				m_resetTime = 0f;
			}
			// Rounding means TimeOut fires once fewer than 0.5 s remain; e.g. 0.4 rounds to 0.
			// ReInfoGame then resets the timer to 30 and clears m_isGameStart, so it fires only
			// once.
			int secondsLeft = Mathf.RoundToInt(m_resetTime);
			ClassTimeController.Instance.ui.SetResetTime(secondsLeft);
			if (secondsLeft <= 0)
			{
				TimeOut();
			}
		}
	}

	private void ProgressTimeCheack()
	{
		if (m_isTalking && m_isGameStart)
		{
			// Starting a bar plays one of chant1 to chant6, as the integer Random.Range excludes
			// 7.
			if (m_progressTimeCur < 0f)
			{
				m_progressTimeWait = UnityEngine.Random.Range(0.5f, 2f);
				m_progressTimeCur = 0f;
				AudioManager.Instance.PlaySoundEffect("chant/chant" + UnityEngine.Random.Range(1, 7));
			}
			// At 0.8 per second a bar fills in 1.25 s.
			m_progressTimeCur += Time.deltaTime * 0.8f;
			if (m_progressTimeCur > 1f)
			{
				m_progressTimeCur = 1f;
				// Each full bar adds 1 to the total; 10 bars bring overall progress to 1.
				m_totalCur += 1f;
				float totalProgress = m_totalCur / m_totalCount;
				if (totalProgress > 1f)
				{
					totalProgress = 1f;
				}
				ClassTimeController.Instance.ui.SetProgress(totalProgress);
				mclipValue = totalProgress;
			}
			ClassTimeController.Instance.ui.SetGameProgress(m_progressTimeCur);
			if (m_progressTimeCur >= 1f)
			{
				// Resetting to -1 makes the next frame start a new bar with a new chant while
				// talking continues.
				m_progressTimeCur = -1f;
			}
		}
	}

	private void ProgressOver()
	{
		// Clears the round before the popup, so play is stopped while the player chooses.
		ReInfoGame();
		ConfirmPopUpController.CreateAlert().Show("Congratulations! You win! Wanna play again?", delegate(bool resut)
		{
			if (resut)
			{
				ResetGame();
			}
			else
			{
				OverGame(delegate
				{
					ClassTimeController.Instance.ui.ShowEndGood();
				});
			}
		});
	}

	private void TimeOut()
	{
		ReInfoGame();
		ConfirmPopUpController.CreateAlert().Show("Time is out! Try again?", delegate(bool resut)
		{
			if (resut)
			{
				ResetGame();
			}
			else
			{
				OverGame(delegate
				{
					ClassTimeController.Instance.ui.ShowEndBad();
				});
			}
		});
	}

	private void BeCheacked()
	{
		BeRInfoGame();
	}

	/// <summary>
	/// Waits 1 s, flies the teacher off screen to x = 8, then runs cb.
	/// </summary>
	private void OverGame(Action cb)
	{
		StopAllCoroutines();
		AfterTime(1f, delegate
		{
			ToolFly(teacherTrans, new Vector3(8f, 1.46f, 0f), delegate
			{
				if (cb != null)
				{
					cb();
				}
			});
		});
	}

	public void PauseGame()
	{
		FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), false);
		ClassTimeController.Instance.ui.isPause = true;
		if (m_isGameStart)
		{
			m_isGameStart = false;
		}
	}

	public void RePauseGame()
	{
		FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
		// A game that has already had its first start simply resumes; otherwise this runs the same
		// start sequence as RealStart.
		if (m_isGamePause)
		{
			m_isGameStart = true;
			return;
		}
		m_isGamePause = true;
		FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
		teacherAnimator.Play("teach_talk");
		m_isGameStart = true;
		ClassTimeController.Instance.ui.ShowProgress(true);
		ClassTimeController.Instance.ui.SetProgress(mclipValue);
	}

	public void ResetGame()
	{
		// All state is restored inside the countdown callback, so play cannot resume before the
		// countdown ends.
		ClassTimeController.Instance.ui.ShowCountDown(delegate
		{
			m_fingerDown = false;
			hp1Trans.DOKill();
			hp1Trans.localScale = Vector3.one;
			hp2Trans.DOKill();
			hp2Trans.localScale = Vector3.one;
			hp3Trans.DOKill();
			hp3Trans.localScale = Vector3.one;
			m_hp = 3;
			m_isOver = false;
			m_isGamePause = true;
			FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
			teacherAnimator.Play("teach_talk");
			m_isGameStart = true;
			ClassTimeController.Instance.ui.ShowProgress(true);
			ClassTimeController.Instance.ui.SetProgress(mclipValue);
		});
	}

	/// <summary>
	/// Shared end-of-round reset for win, timeout and last-hp loss; it sets m_isGamePause false, so
	/// a later RePauseGame performs a full start.
	/// </summary>
	private void ReInfoGame()
	{
		StopAllCoroutines();
		m_isGameStart = false;
		FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), false);
		m_isGamePause = false;
		m_isTalking = false;
		m_waitCurTime = 0f;
		tipTrans.GetComponent<SpriteRenderer>().DOKill();
		tipTrans.gameObject.SetActive(false);
		lightEyesTrans.DOKill();
		lightEyesTrans.gameObject.SetActive(false);
		mclipValue = 0f;
		ClassTimeController.Instance.ui.SetProgress(mclipValue);
		ClassTimeController.Instance.ui.ShowProgress(false);
		m_progressTimeCur = -1f;
		ClassTimeController.Instance.ui.HideGameProgress();
		m_totalCur = 0f;
		m_resetTime = 30f;
		m_lightBegin = false;
		teacherAnimator.Play("teach_lookup_copy");
		classAnimator.Play("classroom_breath");
		ClassTimeController.Instance.ui.isPause = false;
		m_isOver = true;
	}

	private void BeRInfoGame()
	{
		m_lightBegin = false;
		// Blocks input and chat progress until the eyes finish retracting.
		m_fingerDown = true;
		m_hp--;
		AudioManager.Instance.PlaySoundEffect("Tools/heart");
		// Hearts hide from the right: at 2 hp hp3 shrinks, at 1 hp2, at 0 hp1.
		if (m_hp == 2)
		{
			hp3Trans.DOKill();
			hp3Trans.DOScale(Vector3.zero, 1f);
		}
		if (m_hp == 1)
		{
			hp2Trans.DOKill();
			hp2Trans.DOScale(Vector3.zero, 1f);
		}
		if (m_hp == 0)
		{
			hp1Trans.DOKill();
			hp1Trans.DOScale(Vector3.zero, 1f);
		}
		if (m_hp > 0)
		{
			m_progressTimeCur = 0f;
			ClassTimeController.Instance.ui.SetGameProgress(m_progressTimeCur);
			ClassTimeController.Instance.ui.HideGameProgress();
			lightEyesTrans.DOKill();
			lightEyesTrans.DOLocalMove(new Vector3(0.3f, -0.3f, 0f), 1.47f);
			lightEyesTrans.DOScale(new Vector3(0f, 0.72f, 0.72f), 0.5f).OnComplete(delegate
			{
				lightEyesTrans.gameObject.SetActive(false);
				lightEyesTrans.localPosition = new Vector3(0.25f, 2.7f, 0f);
				if (!m_isTalking)
				{
					FingerScaleByOne(new Vector3(1.5f, -1.3f, 0f), true);
				}
				teacherAnimator.Play("teach_talk");
				classAnimator.Play("classroom_breath");
				// If the player is still holding, input stays blocked until OnUp clears it on
				// release.
				m_fingerDown = m_isTalking;
			});
		}
		else
		{
			// Losing the last hp ends the round the same way as a timeout, with a different
			// message.
			ReInfoGame();
			ConfirmPopUpController.CreateAlert().Show("Woops! You're catched by your teacher! Wanna play again?", delegate(bool resut)
			{
				if (resut)
				{
					ResetGame();
				}
				else
				{
					OverGame(delegate
					{
						classAnimator.Play("classroom_breath");
						ClassTimeController.Instance.ui.ShowEndBad();
					});
				}
			});
		}
	}

	public bool IsOver()
	{
		return m_isOver;
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable so a disabled view receives no messages.
	/// </summary>
	private void OnEnable()
	{
		Messenger.AddListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
		Messenger.AddListener("CAMERA_START", ChangeFingerDown);
		Messenger.AddListener("CAMERA_END", ChangeFingerUp);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("EVENT_UIEVENT_OVER_PROGRESS", ProgressOver);
		Messenger.RemoveListener("CAMERA_START", ChangeFingerDown);
		Messenger.RemoveListener("CAMERA_END", ChangeFingerUp);
	}

	private void ChangeFingerUp()
	{
		// Camera events swap the sorting layer of the base class's finger sprite between "Bear"
		// and "Default".
		finger.GetComponent<SpriteRenderer>().sortingLayerName = "Bear";
	}

	private void ChangeFingerDown()
	{
		finger.GetComponent<SpriteRenderer>().sortingLayerName = "Default";
	}
}
