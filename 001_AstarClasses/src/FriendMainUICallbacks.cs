/*
 * Forwards UI button events by method name to the handler object through SendMessage and logs each
 * call. A null handler, or a handler with no receiving method, is ignored. Back is the only event
 * wired here.
 */
using UnityEngine;
using System;

public class FriendMainUICallbacks : MonoBehaviour
{
	public GameObject handler;
	
	private void send_( string method )
	{
		Debug.Log("Handler :" + handler + ", Call Method : " + method );
		if ( handler != null ) handler.SendMessage( method, SendMessageOptions.DontRequireReceiver );
	}
	
	private void send_( string method, string param )
	{
		Debug.Log("Handler :" + handler + ", Call Method : " + method + ", String param: " + param );
		if ( handler != null ) handler.SendMessage( method, param, SendMessageOptions.DontRequireReceiver );
	}
	
	private void send_( string method, int param )
	{
		Debug.Log("Handler :" + handler + ", Call Method : " + method + ", Int param: " + param  );
		if ( handler != null ) handler.SendMessage( method, param, SendMessageOptions.DontRequireReceiver );
	}
	
	private void Awake()
	{
		
	}

	public void Back()
	{
		send_("Back");
	}

}
