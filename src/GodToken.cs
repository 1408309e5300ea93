/*
 * Handles a single bonus token, which is fetched from the pool and placed by
 * GodTokensManager.SpawnToken through Setup. Its haze shrinks over the token's lifetime, and the
 * token returns itself to the manager's pool through Destroy when time runs out. If the player
 * selects it first, the expiry is cancelled and the token flies to the bank, then sends a
 * GetTokenPlayerAction through Sync.
 */
using UnityEngine;
using System.Collections;

public class GodToken : MonoBehaviour
{
	[SerializeField]
	private Transform haze;
	
	private GodTokensManager manager;
	private	bool isEnabled = true;
	
	public bool IsEnabled
	{
		get {
			return isEnabled;
		}
		set {
			isEnabled = value;
		}
	}
	
	public void Setup(GodTokensManager _manager, Transform _position, float _duration)
	{
		manager = _manager;
		
		isEnabled = true;
		
		transform.parent = null;
		transform.localScale = Vector3.one;
		// The token floats 10 units outward along the line from the world origin through the tile.
		// The same vector is used for its rotation, so its forward axis points away from the
		// origin.
		transform.position = _position.position + _position.position.normalized*10;
		transform.rotation = Quaternion.LookRotation(_position.position + _position.position.normalized*10);
		gameObject.SetActive(true);
		haze.gameObject.SetActive(true);
		
		StartCoroutine(DestroyAfter(_duration));
	}
	
	public void Take()
	{
		isEnabled = false;
		// Destroy runs half a second later, which leaves time before the token goes back to the
		// pool.
		Invoke ("Destroy", 0.5f);
	}
	
	public void Destroy()
	{
		manager.Remove(this);
		
		gameObject.SetActive(false);
		haze.gameObject.SetActive(false);
		// This restores the full haze size that DestroyAfter starts from, so a reused token shows
		// its whole lifetime again.
		haze.localScale = new Vector3(3, 5, 3);
		transform.position = Vector3.zero;
	}
	
	public void Select()
	{
		// Clicks are ignored while the game is paused or once the token has been taken or has
		// expired.
		if (!isEnabled || Time.timeScale == 0)
			return;
		
		isEnabled = false;
		haze.gameObject.SetActive(false);
		// This stops DestroyAfter, so the token is not pooled while it is still flying.
		StopAllCoroutines();
		StartCoroutine(MoveToBank());
	}
	
	private IEnumerator DestroyAfter(float _time)
	{
		float scaledTime = _time;
		
		while(scaledTime > 0)
		{
			// The haze height shrinks from 5 towards 0. With a 10 s duration it is 2.5 after 5 s.
			haze.localScale = new Vector3(3, 5*(scaledTime/_time), 3);
			scaledTime -= GameTime.DeltaTime;
			yield return null;
		}
		
		isEnabled = false;
		
		Destroy();
	}
	
	private IEnumerator MoveToBank()
	{
		HUDController.Instance.PlayTokenBank();
		
		transform.parent = ACamera.Current.BaseTransform;
		
		Vector3 _basePosition = transform.localPosition;
		// Could be better grabbed from the token counter object
		Vector3 _targetPosition = new Vector3(3, -4, 10);
		
		float timer = 0;
		
		while (timer <= 1) {
			timer += GameTime.DeltaTime;
			// The sine term pushes the token up to 2 units back from the camera at mid-flight
			// (timer 0.5), giving it an arc.
			transform.localPosition = Vector3.Lerp(_basePosition, _targetPosition, timer) + (Mathf.Sin(timer*3.14f)*Vector3.back*2);
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one*0.25f, timer);
			yield return null;
		}
		
		transform.position = Vector3.zero;
		
		MusicManager.Instance.PlaySound(SoundType.COLLECT);
		Sync.getInstance().addPlayerAction(new GetTokenPlayerAction(GameManager.Instance.Player, this), GameManager.Instance.Player.CurrentTurn);
	}
}
