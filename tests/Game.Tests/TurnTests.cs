/*
 * Checks the turn synchronizer in `Sync`: actions queued for a turn run only once every player has
 * finished that turn, they run in the order of the turns they were queued for, and the current
 * turn then moves on. Checks that an action queued for a turn already resolved never runs. Also
 * checks that a four-player local game lists its player types as neutral, local and CPU, and that
 * `PlayerControlFactory` maps them to no controller, a local one and a CPU one.
 */
using System.Collections.Generic;
using Xunit;

public class TurnTests
{
    /// <summary>
    /// Appends its name to a shared log when processed and reports success, so the test can read
    /// back which actions ran and in what order.
    /// </summary>
    class Recorded : PlayerAction
    {
        readonly List<string> log;
        readonly string name;
        public Recorded(List<string> _log, string _name) { log = _log; name = _name; }
        public override bool process() { log.Add(name); return true; }
    }

    [Fact]
    public void TurnResolvesOnlyWhenEveryPlayerFinishedAndRunsItsActionsInOrder()
    {
        new Play().NewGame();
        Sync sync = Sync.getInstance();
        List<Player> players = new List<Player>();
        for (int i = 0; i < 2 + GameManager.Instance.DifficultySettings.CPUPlayers; i++) players.Add(GameManager.Instance.CurrentGame.PlayersManager.GetPlayer(i));
        int turn = 0;
        // One past the highest turn any player is on, so no player has finished it yet; players on
        // turns 3 and 5 give turn 6.
        foreach (Player player in players) turn = System.Math.Max(turn, player.CurrentTurn + 1);
        sync.CurrentTurn = turn;
        List<string> log = new List<string>();
        sync.addPlayerAction(new Recorded(log, "first"), turn);
        sync.addPlayerAction(new Recorded(log, "second"), turn + 3);

        // Every player but the last advances until it has finished the turn, so the pass below
        // must run nothing and return false while one player lags.
        for (int i = 0; i < players.Count - 1; i++) while (!players[i].PlayerFinishedTurn(turn)) players[i].NextTurn();
        Assert.False(sync.processPlayerActions());
        Assert.Empty(log);
        players[players.Count - 1].NextTurn();

        Assert.True(sync.processPlayerActions());
        Assert.Equal(new[] { "first", "second" }, log);
        Assert.Equal(turn + 1, sync.CurrentTurn);

        // Queued for a turn that has already resolved, so even after the next turn finishes it
        // must not run.
        sync.addPlayerAction(new Recorded(log, "late"), turn);
        foreach (Player player in players) while (!player.PlayerFinishedTurn(turn + 1)) player.NextTurn();
        sync.processPlayerActions();
        Assert.DoesNotContain("late", log);
    }

    [Fact]
    public void LocalGameHandsTheFactoryTheNeutralTheLocalAndTheCpuPlayers()
    {
        LocalGame game = new LocalGame();
        game.Initialize(4);
        List<int> types = game.GetPlayerTypes();
        Assert.Equal(new[] { Player.agnosticPlayer, Player.localPlayer, Player.cpuPlayer, Player.cpuPlayer }, types);
        Assert.Null(PlayerControlFactory.CreatePlayer(types[0]));
        Assert.IsType<LocalController>(PlayerControlFactory.CreatePlayer(types[1]));
        Assert.IsType<CpuController>(PlayerControlFactory.CreatePlayer(types[2]));
    }
}
