/*
 * Pools coin objects. coins holds the active coins and availableCoins holds deactivated ones
 * waiting for reuse. Initialize must load the prefab before CreateCoin can instantiate new ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Coins Manager
/// Manages the read-to-use coin objects
/// </summary>
public class CoinsManager
{
    private Coin coinReference;
    private List<Coin> coins = new List<Coin>();
    private Queue<Coin> availableCoins = new Queue<Coin>();

    public void Initialize()
    {
        this.coinReference = Resources.Load<Coin>("Coin");
    }

    public void FlushData()
    {
        // The loop walks backward because each Destroy calls Remove, which deletes that coin from
        // this same list.
        for (int i = coins.Count - 1; i >= 0; i--)
        {
            coins[i].Destroy();
        }

        coins.Clear();
    }

    public void CreateCoin(Transform _transform, int _gold, int otherReligionid)
    {
        Coin _coin = this.GetCoin();
        _coin.Setup(this, _transform, _gold, otherReligionid);
        
        coins.Add(_coin);

        MusicManager.Instance.PlaySound(SoundType.GOLD_APPEAR);

    }

    private Coin GetCoin()
    {
        if (availableCoins.Count == 0)
        {
            // A new object is made only when the pool is empty.
            return UnityEngine.Object.Instantiate(this.coinReference) as Coin;
        }

        return availableCoins.Dequeue();
    }

    public void Remove(Coin _coin)
    {
        availableCoins.Enqueue(_coin);
        coins.Remove(_coin);
    }
}
