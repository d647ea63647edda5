/*
 * Each frame while active, hit-tests the pointer against 2D colliders and, if is3dEnable, 3D
 * colliders. Hover changes and button presses become enter, stay, exit, click, double-click and
 * hold calls on the MouseClickReceiver found there. Whenever the hovered receiver's target type
 * changes, it goes to the cursor manager and to the type-change delegate. Press and hold state
 * lives in fields across frames.
 */
using UnityEngine;
using System;

public class MouseClickDispatcher : MonoBehaviour
{
	public bool		is3dEnable;
	public bool		isStayMessageEnable;
	public bool		isHoldMessageEnable;
	public MouseCursorManager	itsMouseCursorManager;

	private Camera							itsCamera;
	private MouseClickReceiver	itsCurrentReceiver;
	private float								itsMouseTime;
	private	MouseClickReceiver	itsHoldReceiver;
	/// <summary>
	/// Cleared when another receiver is entered, so a double click never spans two receivers.
	/// </summary>
	private	bool								itsStayFlag;
	private	bool								isActive = false;

	/// <summary>
	/// Starts at -1 so the SetTargetType(0) call in Start counts as a change.
	/// </summary>
	private	int			itsTargetType = -1;
	private Vector3		itsMousePosition = new Vector3(-1f, -1f, 0f);
	/// <summary>
	/// Code of the held press (0, 1, 10 or 11), or -1 when nothing is held; modulo 10 gives the
	/// physical button.
	/// </summary>
	private	int			itsHoldButton = -1;
	private readonly Rect	itsUnitRect = new Rect(0f, 0f, 1f, 1f);
	private readonly Vector2	itsZeroVector = Vector2.zero;
	private readonly Vector3	itsDepthVector = Vector3.forward;
	private Action<int>	itsTypeChangeSignal;

	void Awake()
	{
		// 空の処理で初期化（signalがnullになってcrashするのを防ぐ）
		itsTypeChangeSignal = DummyDelegate;
	}
	void Start()
	{
		itsCamera = Camera.main;
		SetTargetType(0);
	}
	void Update()
	{
		if(isActive)
		{
			RaycastHit2D		theHit2d;
			MouseClickReceiver	theReceiver;

			Vector3	theMousePosition = Input.mousePosition;
			if(itsUnitRect.Contains(itsCamera.ScreenToViewportPoint(theMousePosition)))
			{
				Vector3	theMouse3Position = itsCamera.ScreenToWorldPoint(Input.mousePosition);
				// A zero direction makes this a point test at the pointer's world position.
				theHit2d = Physics2D.Raycast(theMouse3Position, itsZeroVector);

				if(theHit2d.collider)
				{
					theReceiver = theHit2d.collider.GetComponent<MouseClickReceiver>();
				}
				else if(is3dEnable)
				{
					RaycastHit	theHit3d;
					// Reached only when no 2D collider was hit; the ray starts at the same world
					// point and runs 30 units along world forward.
					if(Physics.Raycast(theMouse3Position, itsDepthVector, out theHit3d, 30.0f))
					{
						if(theHit3d.collider)
						{
							theReceiver = theHit3d.collider.GetComponent<MouseClickReceiver>();
						}
						else
						{
							theReceiver = null;
						}
					}
					else
					{
						theReceiver = null;
					}
				}
				else
				{
					theReceiver = null;
				}
			}
			else
			{
				theReceiver = null;
			}

			if(theReceiver)
			{
				if(itsCurrentReceiver != null)
				{
					if(itsCurrentReceiver != theReceiver)
					{
						// Exit the old receiver before entering the new one, whose MouseIn result
						// becomes the target type.
						itsCurrentReceiver.MouseOut();
						itsCurrentReceiver = theReceiver;
						SetTargetType(itsCurrentReceiver.MouseIn());
						itsStayFlag = false;
					}
					else if(isStayMessageEnable)
					{
						itsCurrentReceiver.MouseOver();
					}
				}
				else
				{
					itsCurrentReceiver = theReceiver;
					SetTargetType(itsCurrentReceiver.MouseIn());
					itsStayFlag = false;
				}

				int		theButton;
				if(Input.GetMouseButtonDown(0))
				{
					theButton = 0;
				}
				else if(Input.GetMouseButtonDown(1))
				{
					theButton = 1;
				}
				else
				{
					theButton = -1;
				}

				if(0 <= theButton)
				{
					float	theTime = Time.time;
					// Example: left presses at 1.0 s and 1.3 s on the same receiver, 2 pixels
					// apart, give 0 + 10 = 10; a right double click gives 11.
					if(theTime < itsMouseTime + 0.5f && itsStayFlag)
					{
						if((theMousePosition - itsMousePosition).magnitude < 3.0f)
						{
							theButton += 10;
						}
					}
					itsCurrentReceiver.MouseButton(theButton);
					itsMousePosition = theMousePosition;
					itsMouseTime = theTime;
					itsStayFlag = true;

					itsHoldButton = theButton;
					// Hold calls go to this receiver even after the pointer leaves it, until the
					// button is released.
					itsHoldReceiver = itsCurrentReceiver;
				}
				else if(0 <= itsHoldButton)
				{
					if(Input.GetMouseButton(itsHoldButton % 10))
					{
						if(isHoldMessageEnable)
						{
							itsHoldReceiver.MouseHold(itsHoldButton);
						}
					}
					else
					{
						itsHoldButton = -1;
						itsHoldReceiver = null;
					}
				}
				// Read every frame so a change to the receiver's type while it is hovered still
				// reaches the cursor.
				SetTargetType(itsCurrentReceiver.RefTargetType());
			}
			else
			{
				if(itsCurrentReceiver != null)
				{
					itsCurrentReceiver.MouseOut();
					SetTargetType(0);
					itsCurrentReceiver = null;
					itsStayFlag = false;
				}
				if(0 <= itsHoldButton)
				{
					if(Input.GetMouseButton(itsHoldButton % 10))
					{
						if(isHoldMessageEnable)
						{
							itsHoldReceiver.MouseHold(itsHoldButton);
						}
					}
					else
					{
						itsHoldButton = -1;
						itsHoldReceiver = null;
					}
				}
			}
		}
		else
		{
			if(itsCurrentReceiver != null)
			{
				itsCurrentReceiver.MouseOut();
				SetTargetType(0);
				itsCurrentReceiver = null;
			}
		}
	}
	private void	SetTargetType(int theType)
	{
		if(theType != itsTargetType)
		{
			itsTargetType = theType;
			if(itsMouseCursorManager)
			{
				itsMouseCursorManager.SetCursor(itsTargetType);
			}
			itsTypeChangeSignal(itsTargetType);
		}
	}
	public int	RefTargetType()
	{
		return itsTargetType;
	}
	private void	DummyDelegate(int theType)
	{
		// 空の処理
	}
	public void	SetTypeChangeDelegate(Action<int> theDelegate)
	{
		itsTypeChangeSignal = theDelegate;
	}
	public void SetActive(bool theValue)
	{
		isActive = theValue;
	}
}
