/*
 * Relays pointer events from MouseClickDispatcher to the GameObject it sits on. It uses the
 * delegates installed by SetDelegate or, until that call, SendMessage to same-named handlers on
 * that object. Per-event flags gate delivery. MouseIn and MouseOver return itsTargetType, which
 * the dispatcher uses as the cursor type.
 */
using UnityEngine;
using System;

public class MouseClickReceiver : MonoBehaviour
{
	public bool		isEnterMessageEnable;
	public bool		isStayMessageEnable;
	public bool		isRightClickEnable;
	public bool		isHoldMessageEnable;
	/// <summary>
	/// Cursor index reported to the dispatcher while this object is hovered.
	/// </summary>
	public int		itsTargetType;

	// クリック時の各種信号
	private Action<int>		itsMouseClickSignal;	// クリックで毎回発信
	private Action				itsMouseStaySignal;		// 静止中、フレーム毎に発信
	private	Action<bool>	itsMouseEnterSignal;	// 進入、退出時に1回ずつ発信（bool:true=進入, false=退出）
	private	Action<int>		itsMouseHoldSignal;		// クリック継続中、フレーム毎に発信
	private	bool					isUseDelegate;

	/// <summary>
	/// A null click delegate becomes a no-op; any other null delegate clears its enable flag
	/// instead, and a later call with a non-null delegate does not set that flag again.
	/// </summary>
	public void	SetDelegate(Action<int> theMouseClickSignal, Action theMouseStaySignal, Action<bool> theMouseEnterSignal, Action<int> theMouseHoldSignal)
	{
		if(theMouseClickSignal == null)
		{
			itsMouseClickSignal = DummyAction;
		}
		else
		{
			itsMouseClickSignal = theMouseClickSignal;
		}

		if(theMouseStaySignal == null)
		{
			isStayMessageEnable = false;
		}
		else
		{
			itsMouseStaySignal = theMouseStaySignal;
		}

		if(theMouseEnterSignal == null)
		{
			isEnterMessageEnable = false;
		}
		else
		{
			itsMouseEnterSignal = theMouseEnterSignal;
		}

		if(theMouseHoldSignal == null)
		{
			isHoldMessageEnable = false;
		}
		else
		{
			itsMouseHoldSignal = theMouseHoldSignal;
		}

		isUseDelegate = true;
	}
	public void MouseButton(int theButton)
	{
		bool	isAvail = true;
		// Codes 0 and 10 always pass; every other code, such as 1 or 11, needs isRightClickEnable.
		switch(theButton)
		{
		case 0:		// Left Click
		case 10:	// Left Double Click
			break;
		default:
			if(!isRightClickEnable)
			{
				isAvail = false;
			}
			break;
		}

		if(isAvail)
		{
			if(isUseDelegate)
			{
				itsMouseClickSignal(theButton);
			}
			else
			{
				// DontRequireReceiver means no error is raised when no component on this object
				// has a MouseClick method.
				SendMessage("MouseClick", theButton, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public int MouseOver()
	{
		if(isStayMessageEnable)
		{
			if(isUseDelegate)
			{
				itsMouseStaySignal();
			}
			else
			{
				SendMessage("MouseStay", SendMessageOptions.DontRequireReceiver);
			}
		}
		return itsTargetType;
	}
	public int MouseIn()
	{
		if(isEnterMessageEnable)
		{
			if(isUseDelegate)
			{
				itsMouseEnterSignal(true);
			}
			else
			{
				SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
			}
		}
		return itsTargetType;
	}
	public void MouseOut()
	{
		if(isEnterMessageEnable)
		{
			if(isUseDelegate)
			{
				itsMouseEnterSignal(false);
			}
			else
			{
				SendMessage("MouseExit", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	public void MouseHold(int theButton)
	{
		if(isHoldMessageEnable)
		{
			if(isUseDelegate)
			{
				itsMouseHoldSignal(theButton);
			}
			else
			{
				SendMessage("MouseHold", theButton, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public int	RefTargetType()
	{
		return itsTargetType;
	}
	private void	DummyAction(int theValue)
	{
		// 空の処理
	}
}
