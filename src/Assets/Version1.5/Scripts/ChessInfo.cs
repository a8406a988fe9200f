using UnityEngine;

public class ChessInfo : MonoBehaviour {
	
	public int chessColor;
	public bool isCompleted;
	
	[SerializeField]
	private int _currentPosition;
	
	//fix move animation bug which is the 'CurrentPosition' end event, run after Destroy instance, when the current position is changed.
	private int _previousPosition;
	
	private bool _isSelected;
	
	public int currentPosition
	{
		get{ return _currentPosition; }
		set{
		    // Every assignment shifts the old value into previousPosition; use
		    // SetupInitialPosition to set both without a move.
		    _previousPosition = _currentPosition;
			_currentPosition = value; 
		}
	}
	
	public int previousPosition
	{
		get{ return _previousPosition; }
		set{}
	}
	
	private void CurrentPosition(int newPosition)
	{
		currentPosition = newPosition;
	}
	
	public void SetupInitialPosition(int initPosition)
	{
		_currentPosition = initPosition;
		_previousPosition = initPosition;
	}
	
	public bool isSelected
	{
		get{ return _isSelected; }
		private set{ _isSelected = value; }
		
	}
	
	public void Selected(bool status)
	{
		isSelected = status;
		
		//display highlight object
		Transform highlight = transform.GetChild(0);
		if(highlight!=null)
		{
			// Resets rotation so the highlight always appears with the same orientation.
			highlight.localEulerAngles = Vector3.zero;
			highlight.gameObject.SetActive(status);
		}
	}
	
	private void UserTouched()
	{
		// send to main object to check whatever user can make movement
		SendMessageUpwards("UserTouchedChess", _currentPosition, SendMessageOptions.DontRequireReceiver);
	}
}
