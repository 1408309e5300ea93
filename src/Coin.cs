/*
 * A pooled pickup that grants gold to whoever claims it first. Setup places and activates it and
 * starts GetCoin, a countdown after which a CPU religion claims it. Select lets the local player
 * claim it sooner, stopping that countdown and flying the coin to the piggybank. The isEnabled
 * flag is shared by all paths so only one claim is queued, and Destroy hands the coin back to its
 * CoinsManager for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coins that can be collected to boost gold
/// </summary>
public class Coin : MonoBehaviour
{
    private int goldGranted;
    public int Gold { get { return this.goldGranted; } }

    private CoinsManager manager;

    private bool isEnabled = true;
    public bool IsEnabled { get { return this.isEnabled; } set { this.isEnabled = value; } }

    /// <summary>
    /// Setups the Coin
    /// </summary>
    /// <param name="_manager">The Coin Manager</param>
    /// <param name="_position">The current position</param>
    /// <param name="_gold">The amount of gold this grants</param>
    public void Setup(CoinsManager _manager, Transform _position, int _gold, int otherReligionid)
    {
        this.goldGranted = _gold;
        this.manager = _manager;
        this.isEnabled = true;

        // Unparenting matters because MoveToPiggybank leaves a reused coin under the camera. The
        // coin is then pushed 10 units further out along the direction from the world origin to
        // the anchor.
        this.transform.parent = null;
        this.transform.localScale = Vector3.one;
        this.transform.position = _position.position + (_position.position.normalized * 10f);
        this.transform.rotation = Quaternion.LookRotation(_position.position + _position.right);

        this.gameObject.SetActive(true);
        this.StartCoroutine(GetCoin(otherReligionid));
    }
    
    /// <summary>
    /// Take this instance ignoring the default temporisation
    /// </summary>
    public void Take()
    {
        this.isEnabled = false;
        // Destroy runs half a second later. Until then the coin stays visible, but isEnabled is
        // false, so neither Select nor the GetCoin countdown can claim it.
        this.Invoke("Destroy", 0.5f);
    }

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    public void Destroy()
    {
        this.manager.Remove(this);

        this.transform.position = Vector3.zero;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves to the piggybank.
    /// </summary>
    /// <returns>The to piggybank.</returns>
    private IEnumerator MoveToPiggybank()
    {
        // Update interface
        HUDController.Instance.PlayPiggybank();
        this.transform.parent = ACamera.Current.BaseTransform;

        Vector3 _basePosition = this.transform.localPosition;
        Vector3 _targetPosition = new Vector3(-2.3f, -2f, 10f);

        float timer = 0f;
        while (timer <= 1f)
        {
            timer += GameTime.DeltaTime;

            // timer goes from 0 to just past 1 over about one second of game time. The sine term
            // pushes the coin up to 2 units backward at timer 0.5, giving an arc, while its scale
            // shrinks to a quarter.
            this.transform.localPosition = Vector3.Lerp(_basePosition, _targetPosition, timer) + (Mathf.Sin(timer * 3.14f) * Vector3.back * 2f);
            this.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.25f, timer);
            yield return null;
        }

        HUDController.Instance.ShowTrayMoney();

        // Clear parent
        this.transform.position = Vector3.zero;

        MusicManager.Instance.PlaySound(SoundType.COLLECT);

        // Gold reaches the local player only through this queued action for their current turn.
        Sync.getInstance().addPlayerAction(new GetCoinPlayerAction(GameManager.Instance.Player, this, this.goldGranted), GameManager.Instance.Player.CurrentTurn);
    }

    private IEnumerator GetCoin(int relId)
    {
        if (relId < 2)
        {
            // Random.Range excludes its upper bound, so the pick is 2 to ReligionsCount - 1.
            relId = UnityEngine.Random.Range(2, GameManager.Instance.ReligionsManager.ReligionsCount);
        }

        // The difficulty index is offset by 2, so religion 2 reads level 0. A level of 0.66 gives
        // 1 + 29 * 0.66 ≈ 20.1, which takes 21 one-second ticks.
        float _time = Mathf.Lerp(1f, 30f, GameManager.Instance.DifficultySettings.GetPlayerDifficultyLevel(relId - 2));
        while (_time > 0f)
        {
            if (Time.timeScale > 0f)
            {
                _time--;
                yield return new WaitForSeconds(1f);
            }

            yield return null;
        }

        if (!this.isEnabled)
        {
            yield break;
        }

        this.isEnabled = false;

        Player _player = GameManager.Instance.CurrentGame.PlayersManager.GetPlayer(relId);
        Sync.getInstance().addPlayerAction(new GetCoinPlayerAction(_player, this, this.goldGranted), _player.CurrentTurn);
    }

    /// <summary>
    /// Select this instance.
    /// </summary>
    public void Select()
    {
        if (!this.isEnabled || Time.timeScale == 0)
        {
            return;
        }

        this.isEnabled = false;

        // This cancels the pending GetCoin countdown so a CPU cannot also claim this coin.
        this.StopAllCoroutines();
        this.StartCoroutine(this.MoveToPiggybank());
    }
}
