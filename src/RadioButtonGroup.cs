/*
 * Keeps one of its RadioButtons active and reports the active index to Receiver by calling
 * SendMessage with Method.
 */
using UnityEngine;

/// <summary>
/// ラジオボタングループ
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
	public RadioButton[] Buttons;
	public GameObject Receiver;
	public string Method;

	void Awake()
	{
		for( int i = 0 ; i < Buttons.Length ; i++ )
		{
			RadioButton button = Buttons[ i ];
			button.OnActive = OnActive;
		}
	}

	/// <summary>
	/// Shows one button per name, hides the rest, and clicks button 0, so Receiver gets index 0
	/// unless that button was already on.
	/// </summary>
	public void Initialize( string[] names )
	{
		for( int i = 0 ; i < Buttons.Length ; i++ )
		{
			RadioButton button = Buttons[ i ];

			if( i < names.Length )
			{
				string name = names[ i ];
				button.gameObject.SetActive( true );
				button.ButtonName = name;
			}
			else
			{
				button.gameObject.SetActive( false );
			}

			if( i == 0 )
			{
				button.OnClick( gameObject );
			}

			button.OnActive = OnActive;
		}
	}

	public void SetButton( int index )
	{
		Buttons[index].OnClick(this.gameObject);
	}

	void Start()
	{
	}

	void OnActive( RadioButton b )
	{
		for( int i = 0 ; i < Buttons.Length ; i++ )
		{
			RadioButton button = Buttons[ i ];
			if( button == b )
			{
				if( Receiver != null )
				{
					// The index counts from 0 over all Buttons, including hidden ones.
					Receiver.SendMessage( Method , i );
				}
			}
			else
			{
				button.Toggle = false;
			}
		}
	}
}
