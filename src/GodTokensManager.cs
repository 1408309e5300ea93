/*
 * Spawns bonus tokens at random on free land and pools them for reuse. Each Update adds game time,
 * and every samplingFrequencySec it moves one step along tokenProbabilityRate and rolls against
 * the curve's value to decide whether to spawn. Tokens hand themselves back through Remove, and
 * Begin and Reset switch the sampling on and off. Save and Load keep the position on the curve in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GodTokensManager : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve tokenProbabilityRate;
	[SerializeField]
	private float curveSamplesTotal = 10000;
	[SerializeField]
	private float samplingFrequencySec = 3;
	[SerializeField]
	private float tokenDurationSec = 10;
	[SerializeField]
	private GodToken tokenReference;
	
	private List<GodToken> tokens = new List<GodToken>();
	private Queue<GodToken> availableTokens = new Queue<GodToken>();
	
	private float sampleDelta;
	private float samplerTime;
	
	private float timer;
	private bool isRunning;
	
	public void Remove(GodToken _token)
	{
		// This check means a token that is destroyed twice is queued for reuse only once.
		if(tokens.Contains(_token))
		{
			availableTokens.Enqueue(_token);
			tokens.Remove(_token);
		}
	}
	
	public void Reset()
	{
		isRunning = false;
		timer = 0;
		samplerTime = 0;
		
		for (int i = tokens.Count - 1; i >= 0; i--) {
			tokens[i].Destroy();
		}
		
		tokens.Clear();
	}
	
	public void Begin()
	{
		isRunning = true;
	}
	
	public void Save()
	{
		PlayerPrefs.SetFloat("GT_SampleTimer", samplerTime);
	}
	
	public void Load()
	{
		samplerTime = PlayerPrefs.GetFloat("GT_SampleTimer", 0);
	}
	
	private void Awake()
	{
		// With 10000 samples at 3 s each, it takes 30000 s of game time to reach the end of the
		// curve.
		sampleDelta = 1/curveSamplesTotal;
	}
	
	private void Update()
	{
		if(!isRunning || GameManager.Instance.IsTutorial)
			return;
		
		timer += GameTime.DeltaTime;
		
		if(timer >= samplingFrequencySec)
		{
			// Subtracting the period, instead of resetting to zero, keeps the leftover time, so
			// the sampling rate holds when frames are long.
			timer -= samplingFrequencySec;
			
			samplerTime += sampleDelta;
			
			float _probability = tokenProbabilityRate.Evaluate(Mathf.Clamp(samplerTime, 0f, 1f));
			
			if(Random.value <= _probability)
			{
				SpawnToken();
			}
		}
	}
	
	public void SpawnToken()
	{
		int _tileIndex = Random.Range(0, GameManager.Instance.Map.MapTiles.Count);
		MapTile _tile = GameManager.Instance.Map.MapTiles[_tileIndex];
		
		// The search steps forward with wraparound until it finds land with no building and a
		// religion id of 1 or less. Ids of 2 and up are the faith ids given out by Generator.
		// Back at its first tile it has found none, and no token spawns.
		int _firstIndex = _tileIndex;
		while(_tile.IsWater() || _tile.ContainsBuilding() || _tile.ReligionId > 1)
		{
			_tileIndex = (_tileIndex + 1)%GameManager.Instance.Map.MapTiles.Count;
			if(_tileIndex == _firstIndex)
				return;
			_tile = GameManager.Instance.Map.MapTiles[_tileIndex];
		}
		
		GodToken _godToken = GetToken();
		_godToken.Setup(this, _tile.Transform, tokenDurationSec);
		
		tokens.Add(_godToken);
		
		MusicManager.Instance.PlaySound(SoundType.GOD_TOKEN_APPEAR);
	}
	
	private GodToken GetToken()
	{
		if(availableTokens.Count == 0)
		{
			// A new token is created only when the pool is empty.
			return Instantiate(tokenReference) as GodToken;
		}
		else
		{
			return availableTokens.Dequeue();
		}
	}
}
