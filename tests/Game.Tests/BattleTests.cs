using System;
using System.Collections.Generic;
using System.Linq;
using Garvibex;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.Player;
using Garvibex.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    // The puzzle board in the Battle scene, moved with the Player's drag, the battle it drives and the
    // level's end. Level 1's board is laid out in its LevelPanData row (an iced block at (0,3), four Warriors in
    // row 4 once (2,5) is dragged down); level 2's has no possible move. The tests that run out of moves set their own
    // level 2: five moves against an enemy too strong for them.
    public class BattleTests : PlayerTests
    {
        /// <summary>
        /// Set by EnterBattle, StartFrom and one test. At, Blocks, LayOut and WaitForPlayer read
        /// it, so they work only after one of these has run.
        /// </summary>
        private PuzzlePanScene m_Scene;

        /// <summary>
        /// level counts from 1 and opens LevelButton(level - 1), so level 2 clicks LevelButton1.
        /// For a later level, the user's level data is first reset to level - 1 and the World
        /// loaded again, before the button is clicked. With start false the caller has already
        /// entered the world; data is handed to EnterWorld.
        /// </summary>
        private void EnterBattle(int level, bool start = true, string data = null)
        {
            if (start)
            {
                EnterWorld(data);
            }
            if (level > 1)
            {
                UserDataManager.Instance.UserLevelData.ResetLevel(level - 1);
                UserDataManager.Instance.UserLevelData.RefreshGameManagerCurrentLevel();
                LevelManager.Instance.LoadLevel(Level.World);
                // Four seconds of game time let the World load again before its button is used.
                EngineHost.RunSeconds(4f);
            }
            Program.Run("click World/m_LevelButtonPanel/LevelButton" + (level - 1));
            Program.Run("call LevelPanel OnLevelButtonDown");
            EngineHost.RunSeconds(4f);
            // Looked up after the wait, so it finds this battle's board and replaces any from an
            // earlier battle.
            m_Scene = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
            WaitForPlayer();
        }

        // Runs frames until the board waits for the player's next move.
        private void WaitForPlayer()
        {
            BattleMain battle = UnityEngine.Object.FindObjectOfType<BattleMain>();
            // Waits for three things: the board Idle, the battle set up, and the battle's turn at
            // PlayerMove. It stops after 600 frames at most, and the assert then checks the board
            // alone.
            for (int i = 0; i < 600 && !(m_Scene.Fsm.CurrentStateID == (int)PSState.Idle && battle.InitBattleOk
                && battle.CurrentState.GetUniqueId() == (int)BattleState.PlayerMove); i++)
            {
                EngineHost.RunFrame();
            }
            Assert.Equal(PSState.Idle, (PSState)m_Scene.Fsm.CurrentStateID);
        }

        private CoreBlock At(int x, int y)
        {
            // x is the column and y the row, with row 0 at the bottom, as LayOut lays them.
            return m_Scene.Pan[new Coordinate(x, y)];
        }

        private List<CoreBlock> Blocks()
        {
            // The list follows ValidCoords order, so two lists are equal only when every cell
            // holds the same block. Tests that count blocks leave out null cells.
            return m_Scene.Pan.ValidCoords.Select(c => m_Scene.Pan[c]).ToList();
        }

        // Lays the board's bottom rows out as `show` prints them, the upper first, down to row 0: a colour (Wa, Sn, Wi,
        // He, Bl) and the mark of its special, "|" the column block, "-" the row's, "o" the 5x5 square's. The rows above
        // them hold (x + 2y) mod 4 of Wa, Sn, Wi and He, which lines up nothing.
        private void LayOut(params string[] rows)
        {
            // rows is read bottom-up: rows[rows.Length - 1] is row 0. Each row needs nine cells; a
            // shorter one throws. The first two letters choose the colour and the third the
            // special: "|" gives MatchV, "-" MatchH, "o" MatchL, so "Bl-" becomes
            // Skill_Black_MatchH. A mark outside "|-o" throws. Above the given rows, (1,2) gives
            // (1 + 4) mod 4 = 1, a Sniper.
            string[] colours = { "Warrior", "Sniper", "Wizard", "Healer", "Black" };
            for (int y = 0; y < 9; y++)
            {
                string[] cells = y < rows.Length ? rows[rows.Length - 1 - y].Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    : Enumerable.Range(0, 9).Select(x => colours[(x + 2 * y) % 4].Substring(0, 2)).ToArray();
                for (int x = 0; x < 9; x++)
                {
                    string colour = colours.First(c => c.StartsWith(cells[x].Substring(0, 2), StringComparison.Ordinal));
                    string type = cells[x].Length == 2 ? colour : "Skill_" + colour + "_Match" + "VHL"["|-o".IndexOf(cells[x][2])];
                    m_Scene.Pan.BlockChangeToType(At(x, y), (int)Enum.Parse(typeof(BlockType), type), 0, BlockGenerateFromType.Other);
                    m_Scene.ChangeWrapper(At(x, y));
                }
            }
        }

        private static string Hud(string name)
        {
            // A Show line looks like Battle/m_TotalScore "0". The text from the first quote on is
            // returned, with the quotes trimmed. The space after the name keeps a short name from
            // matching a longer one. A name missing from Show throws.
            string line = Program.Show().Split('\n').First(l => l.StartsWith("Battle/" + name + " ", StringComparison.Ordinal));
            return line.Substring(line.IndexOf('"')).Trim('"');
        }

        [Fact]
        public void ADragThatLinesUpThreeEliminatesThemTheColumnFallsAndAMoveIsSpent()
        {
            EnterBattle(1);
            string before = Program.Show();
            Assert.Contains("board (Idle):\n8   Wa  Sn  Wi  He  Wa  Sn  Wi  He  Wa\n", before);
            Assert.Equal("20", Hud("m_GameLimitValue"));
            Assert.Equal("0", Hud("m_TotalScore"));
            CoreBlock[] matched = { At(1, 4), At(2, 3), At(2, 5) };
            CoreBlock moved = At(2, 4);
            CoreBlock fell = At(2, 6);

            // The drag swaps (1,4) and (2,4): the block taken to (2,4) lines up with (2,3) and
            // (2,5). Three cells of column 2 go, so (2,6) falls three rows to (2,3).
            Assert.Equal("dragged 1 4 right", Program.Run("drag 1 4 right"));
            WaitForPlayer();

            Assert.DoesNotContain(Blocks(), b => matched.Contains(b));
            Assert.Same(moved, At(1, 4));
            Assert.Same(fell, At(2, 3));
            // One more second lets every wrapper finish moving to its block's cell before the
            // positions are compared.
            EngineHost.RunSeconds(1f);
            Assert.All(Blocks(), b => Assert.Equal((Vector3)CoreUtility.CoordinateToPosition(b.Coord), b.Wrapper.transform.localPosition));
            // 81 is the full 9 by 9 board: the emptied cells have been refilled.
            Assert.Equal(81, Blocks().Count(b => b != null));
            Assert.Equal("19", Hud("m_GameLimitValue"));
            Assert.True(int.Parse(Hud("m_TotalScore")) > 0);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ADragThatLinesUpNothingSwapsBackAndOneOntoAFixedCellOrOffTheBoardDoesNothing()
        {
            EnterBattle(1);
            List<CoreBlock> board = Blocks();

            // Nothing lines up, so the swap goes back and the board list is unchanged.
            Program.Run("drag 0 8 right");
            WaitForPlayer();
            Assert.Equal(board, Blocks());

            // (0,3) holds the iced block, shown with "~"; a drag into it from (0,2) changes
            // nothing.
            Assert.True(At(0, 3).IsBuffEffected);
            Assert.Contains("\n3  Wi~  He", Program.Show());
            Program.Run("drag 0 2 up");
            WaitForPlayer();
            Assert.Equal(board, Blocks());

            // Drags off the board, outward from two corners, change nothing and spend no move.
            Program.Run("drag 0 0 left");
            Program.Run("drag 8 8 up");
            WaitForPlayer();
            Assert.Equal(board, Blocks());
            Assert.Equal("20", Hud("m_GameLimitValue"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void FourInARowMakesTheColumnBlockOfItsColourAndSettingItOffClearsTheColumn()
        {
            EnterBattle(1);
            // Dragging (2,5) down into (2,4) makes four Warriors in row 4. The block left at (2,4)
            // becomes the column block.
            Program.Run("drag 2 5 down");
            WaitForPlayer();

            CoreBlock special = At(2, 4);
            Assert.Equal((int)BlockType.Skill_Warrior_MatchV, special.ID);
            Assert.Equal(FindBlockMethods.Column, special.Data.ExplodeData.ExplodeType);
            Assert.Contains("\n4   Wi  He Wa|  Sn", Program.Show());

            // The Warrior at (3,2) taken to (2,2) lines up Warriors from (2,1) to the column block at (2,4): the whole
            // column goes (the Wizard that (2,2) held is now at (3,2)).
            List<CoreBlock> column = Enumerable.Range(0, 9).Where(y => y != 2).Select(y => At(2, y)).Concat(new[] { At(3, 2) }).ToList();
            Program.Run("drag 3 2 left");
            WaitForPlayer();

            Assert.DoesNotContain(Blocks(), b => column.Contains(b));
            Assert.Equal(81, Blocks().Count(b => b != null));
            // Two moves spent in all: 20, then 19, then 18.
            Assert.Equal("18", Hud("m_GameLimitValue"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABoardWithNoPossibleMoveIsReshuffled()
        {
            EnterBattle(2);

            // The level's layout, (x + 2y) mod 4 of its four colours, has no move; the board the player gets has one.
            BlockType[] colours = { BlockType.Warrior, BlockType.Sniper, BlockType.Wizard, BlockType.Healer };
            // At least one cell differs from that pattern, so the board was reshuffled, and it
            // still has a move.
            Assert.Contains(m_Scene.Pan.ValidCoords, c => At(c.x, c.y).ID != (int)colours[(c.x + 2 * c.y) % 4]);
            Assert.True(m_Scene.Pan.CheckValidMove());
            Assert.Equal("20", Hud("m_GameLimitValue"));
            Assert.Empty(EngineHost.Exceptions);
        }

        // Enters level 2 as the tests that run out of moves set it: the rows of the shipped tables with five moves and
        // Tieguanyin's HP out of reach.
        private void EnterLevelTwoWithFiveMoves()
        {
            EnterWorld();
            // The tables change after EnterWorld, and EnterBattle is told not to enter the world
            // again. The world is therefore entered once, before the changes.
            SetColumn(LevelDataManager.Instance, new BuildinLevelData().LevelData, 150002, 8, "5");
            SetColumn(CharacterDataManager.Instance, new BuildinCharacterData().CharacterData, 60005, 2, "50000");
            EnterBattle(2, false);
        }

        // Loads the shipped row of that id through the table's own loader, with one column set to the value.
        private static void SetColumn<T>(GameDataBase<T> table, string rows, int id, int column, string value) where T : CSVData, new()
        {
            // The row is found by its id followed by a comma, so 150002 cannot match a longer id
            // that starts with it. An id absent from the text throws. Columns count from 0, the
            // id's cell. The loaded text is a first row, "header", then the changed row alone.
            string[] cells = rows.Split('^').First(r => r.StartsWith(id + ",", StringComparison.Ordinal)).Split(',');
            cells[column] = value;
            table.LoadDataFromAsset("header^" + string.Join(",", cells));
        }

        // Drags the pair of blocks the board names as a move that matches, then waits for the battle to answer.
        private void PlayAMove()
        {
            // Uses the pair found by CheckValidMove, so that check must run first. The two cells
            // must be neighbours: b to the right of a drags right, then left, then up, else down.
            Assert.True(m_Scene.Pan.CheckValidMove());
            Coordinate a = m_Scene.Pan.ValidMatchPair[0].Coord;
            Coordinate b = m_Scene.Pan.ValidMatchPair[1].Coord;
            string dir = b.x > a.x ? "right" : b.x < a.x ? "left" : b.y > a.y ? "up" : "down";
            Assert.StartsWith("dragged", Program.Run("drag " + a.x + " " + a.y + " " + dir));
            // Stops when the board is Idle, the player's action has ended with a
            // PlayerActionsCount of 0, or an end panel has opened. It runs 600 frames at most,
            // then one second more.
            for (int i = 0; i < 600 && !(m_Scene.Fsm.CurrentStateID == (int)PSState.Idle && Battle.IsPlayerActionEnd
                && Battle.PlayerActionsCount == 0) && Object.FindObjectOfType<UIGameEndPanel>() == null; i++)
            {
                EngineHost.RunFrame();
            }
            EngineHost.RunSeconds(1f);
        }

        private BattleMain Battle
        {
            // Looked up on each use, so it is null outside the Battle scene and gives the new
            // BattleMain after a restart.
            get { return Object.FindObjectOfType<BattleMain>(); }
        }

        [Fact]
        public void BeatingTheEnemyOpensTheWinPanelSavesTheStarsAndRewardsAndOpensTheNextLevel()
        {
            EnterBattle(1);
            EnemyController enemy = Battle.Enemy;
            int energy = UserDataManager.Instance.UserCurrencyData.Energy;
            PlayAMove();
            Assert.True(enemy.CurrentHp < enemy.CharInfo.Hp);

            // At most 16 moves in all must win level 1.
            for (int i = 0; i < 15 && Object.FindObjectOfType<UIGameEndPanel>() == null; i++)
            {
                PlayAMove();
            }
            EngineHost.RunSeconds(5f);
            Assert.Equal(0, enemy.CurrentHp);
            // The last bonus refills the board with every colour (Black too), each a block of the game's table.
            Assert.DoesNotContain(Blocks(), b => b != null && b.ID == 0);
            UIGameEndPanel panel = Object.FindObjectOfType<UIGameEndPanel>();
            Assert.True(panel.m_SuccessPanel.activeSelf);
            int score = int.Parse(panel.m_ScoreLable.text);
            LevelData level = LevelDataManager.Instance.GetData(150001);
            // For example, a score at Star2Score but under Star3Score gives 2 stars.
            int stars = score >= level.Star3Score ? 3 : score >= level.Star2Score ? 2 : score >= level.Star1Score ? 1 : 0;
            Assert.Equal(stars, UserDataManager.Instance.UserLevelData.GetStarByLevelId(150001));
            Assert.Equal(stars, panel.m_stars.Count(s => s.enabled));
            // Two energy a new star, one less on the first win; the first win's reward of 10 cash.
            Assert.Equal((stars * 2 - 1).ToString(), panel.m_HealLabel.text);
            Assert.Equal(energy + stars * 2 - 1, (int)UserDataManager.Instance.UserCurrencyData.Energy);
            Assert.Equal(10, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Contains("updatescore", m_Server.GetReceivedCommands());

            Program.Run("call UIGameEndPanel NextButtonClick");
            EngineHost.RunSeconds(6f);
            // Level 1's tutorial comes first, then the next level's panel.
            Program.Run("call UIDialogueUnit OnSkipButtonClick");
            EngineHost.RunSeconds(2f);
            string map = Program.Show();
            Assert.Equal("World", EngineHost.ActiveScene);
            Assert.Contains("LevelButton0/m_StarText \"" + stars + "/3\"", map);
            Assert.Contains("LevelPanel/m_currentLevel \"Level 2\"", map);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void OutOfMovesGivingUpLosesReplayStartsAgainAndExitKeepsTheRecord()
        {
            EnterLevelTwoWithFiveMoves();
            for (int i = 0; i < 5; i++)
            {
                PlayAMove();
            }
            Assert.Equal("0", Hud("m_GameLimitValue"));
            Assert.Contains("AddMovePanel [panel AddMovePanel]", Program.Show());

            // Taking no more moves ends the level as lost.
            Program.Run("call AddMovePanel ExitButtonClick");
            EngineHost.RunSeconds(5f);
            UIGameEndPanel panel = Object.FindObjectOfType<UIGameEndPanel>();
            Assert.True(panel.m_FailPanel.activeSelf);
            Assert.False(panel.m_SuccessPanel.activeSelf);

            int energy = UserDataManager.Instance.UserCurrencyData.Energy;
            Program.Run("call UIGameEndPanel OnResetButtonClick");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            WaitForPlayer();
            // A restart costs 5 energy and gives back the 5 moves set in the table.
            Assert.Equal(energy - 5, (int)UserDataManager.Instance.UserCurrencyData.Energy);
            Assert.Equal("5", Hud("m_GameLimitValue"));
            Assert.Null(Object.FindObjectOfType<UIGameEndPanel>());

            for (int i = 0; i < 5; i++)
            {
                PlayAMove();
            }
            Program.Run("call AddMovePanel ExitButtonClick");
            EngineHost.RunSeconds(5f);
            Program.Run("call UIGameEndPanel OnExitButtonClick");
            EngineHost.RunSeconds(6f);
            Assert.Equal("World", EngineHost.ActiveScene);
            // A lost level saves no star.
            Assert.Equal(0, UserDataManager.Instance.UserLevelData.GetStarByLevelId(150002));
            Assert.Contains("LevelButton1/m_StarText \"0/3\"", Program.Show());
            Assert.Empty(EngineHost.Exceptions);
        }

        // In battle: the items, the pause menu, the extra moves.

        [Fact]
        public void TheHammerClearsTheBlockItIsAimedAtAndOneMoreIsBoughtWithCoins()
        {
            EnterWorld();
            UserDataManager.Instance.AddItem(90015, 1);
            EnterBattle(1, false);
            // (4,5) is above the aimed cell, so it falls into (4,4) once the hammer clears that
            // cell.
            CoreBlock aimed = At(4, 4);
            CoreBlock above = At(4, 5);

            Program.Run("click Battle/PANRoot/ProperManager/UIBattleItem1");
            Assert.Equal("tapped 4 4", Program.Run("tap 4 4"));
            EngineHost.RunSeconds(1.5f);
            WaitForPlayer();
            Assert.DoesNotContain(aimed, Blocks());
            Assert.Same(above, At(4, 4));
            Assert.Equal(0, UserDataManager.Instance.UserPackageData.GetItemCount(90015));
            // Using an item spends no move.
            Assert.Equal("20", Hud("m_GameLimitValue"));

            // None left: the item offers to buy one, for 100 coins.
            Program.Run("click Battle/PANRoot/ProperManager/UIBattleItem1");
            Assert.Contains("BuyItemPanel/m_ItemTotalPrice \"100\"", Program.Show());
            Program.Run("call BuyItemPanel OnBuyButtonClick");
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough coins\"", Program.Show());
            Program.Run("call ConfBoxPanel OnCancelButtonClick");
            // 150 coins pay the 100 and leave 50.
            UserDataManager.Instance.AddCoin(150);
            Program.Run("click Battle/PANRoot/ProperManager/UIBattleItem1");
            Program.Run("call BuyItemPanel OnBuyButtonClick");
            Assert.Equal(1, UserDataManager.Instance.UserPackageData.GetItemCount(90015));
            Assert.Equal(50, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        // The board is locked until the battle is ready (its goals shown): the first move it takes makes the heroes attack.
        [Fact]
        public void TheBoardTakesMovesOnceTheBattleIsReadyAndTheFirstMoveAttacks()
        {
            EnterWorld();
            Program.Run("click World/m_LevelButtonPanel/LevelButton0");
            Program.Run("call LevelPanel OnLevelButtonDown");
            EngineHost.RunSeconds(2f);
            m_Scene = Object.FindObjectOfType<PuzzlePanScene>();
            // Only the board is waited for here, so the battle must already be set up by the time
            // the board goes Idle.
            for (int i = 0; i < 600 && m_Scene.Fsm.CurrentStateID != (int)PSState.Idle; i++)
            {
                EngineHost.RunFrame();
            }
            Assert.True(Battle.InitBattleOk);
            EnemyController enemy = Battle.Enemy;
            PlayAMove();
            Assert.True(enemy.CurrentHp < enemy.CharInfo.Hp);
        }

        [Fact]
        public void PauseResumesOrRestartsTheLevelForItsEnergyAndQuitsToTheMapWhereItPlaysAgain()
        {
            EnterBattle(1);
            Program.Run("call UIPausePanel Init");
            Program.Run("call UIPausePanel Resume");
            PlayAMove();
            Assert.Equal("19", Hud("m_GameLimitValue"));

            int energy = UserDataManager.Instance.UserCurrencyData.Energy;
            Program.Run("call UIPausePanel Init");
            // A restart costs 5 energy and puts the moves back at 20 and the board back to the
            // level's first layout.
            Program.Run("call UIPausePanel ResetButtonDown");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            WaitForPlayer();
            Assert.Equal(energy - 5, (int)UserDataManager.Instance.UserCurrencyData.Energy);
            Assert.Equal("20", Hud("m_GameLimitValue"));
            Assert.Contains("board (Idle):\n8   Wa  Sn  Wi  He  Wa  Sn  Wi  He  Wa\n", Program.Show());

            Program.Run("call UIPausePanel Init");
            Program.Run("call UIPausePanel Return");
            Program.Run("call ConfBoxPanel OnOKButtonClick");
            EngineHost.RunSeconds(4f);
            Assert.Equal("World", EngineHost.ActiveScene);

            // A second battle in the same run: its goals are shown, its board takes moves and the heroes attack.
            EnterBattle(1, false);
            EnemyController enemy = Battle.Enemy;
            PlayAMove();
            Assert.True(enemy.CurrentHp < enemy.CharInfo.Hp);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WithNoMovesLeftCoinsOrAnAdGiveFiveMore()
        {
            EnterLevelTwoWithFiveMoves();
            for (int i = 0; i < 5; i++)
            {
                PlayAMove();
            }
            // Five moves cost 60 coins: with 100 more, the player has coins + 100 - 60 = coins +
            // 40.
            Assert.Contains("AddMovePanel/m_ItemPrice \"60\"", Program.Show());
            Program.Run("call AddMovePanel BuyItemButtonClick");
            Assert.Contains("ConfBoxPanel/m_Text \"Not enough coins\"", Program.Show());
            Program.Run("call ConfBoxPanel OnCancelButtonClick");
            int coins = Coins;
            UserDataManager.Instance.AddCoin(100);
            Program.Run("call AddMovePanel BuyItemButtonClick");
            Assert.Equal(coins + 40, Coins);
            Assert.Equal("5", Hud("m_GameLimitValue"));

            for (int i = 0; i < 5; i++)
            {
                PlayAMove();
            }
            // The ad gives five moves, and AdAddMoveTime counts it.
            Program.Run("call AddMovePanel OnPlayAdButtonClick");
            EngineHost.RunSeconds(1f);
            Assert.Equal("5", Hud("m_GameLimitValue"));
            Assert.Equal(1, UserDataManager.Instance.UserInfoData.AdAddMoveTime);
            PlayAMove();
            Assert.Equal("4", Hud("m_GameLimitValue"));
            Assert.Empty(EngineHost.Exceptions);
        }
            // Wins level 1 in a new run of the Player with that data folder (null: the test's own) and goes back to the map.
        private void WinLevelOne(string data)
        {
            // Reset starts a new run; a null data leaves EnterWorld its default folder. At most 16
            // moves are played, then the end panel's exit goes back to the map.
            EngineHost.Reset();
            EnterBattle(1, true, data);
            for (int i = 0; i < 16 && Object.FindObjectOfType<UIGameEndPanel>() == null; i++)
            {
                PlayAMove();
            }
            EngineHost.RunSeconds(5f);
            Program.Run("call UIGameEndPanel OnExitButtonClick");
            EngineHost.RunSeconds(6f);
        }

        [Fact]
        public void AWonLevelCountsForItsDailyTaskWhoseRewardIsClaimedOnce()
        {
            WinLevelOne(null);
            Assert.Equal(1, UserDataManager.Instance.UserInfoData.GetDailyTaskCount(DailyTaskType.NormalLevel));

            int coins = Coins;
            Program.Run("call WorldMainPanel OnTaskButtonClick");
            const string tasks = "click GameManager/m_Canvas/TaskPanel/m_DailyGird/Content/";
            Assert.Contains("m_DailyGird/Content/Item0/m_SliderText \"1/1\"", Program.Show());
            Program.Run(tasks + "Item0");
            // Item0 is the won-level task. Its 100 coins are paid on the first click only.
            Assert.Equal(coins + 100, Coins);
            Assert.True(UserDataManager.Instance.UserInfoData.IsDailyTaskRewardComplete(1));
            Program.Run("call GetRewardPanel OnExitButtonClick");
            Program.Run(tasks + "Item0");
            Assert.Equal(coins + 100, Coins);
            // The daily card's task, not done, takes the player to the divination instead of paying.
            Program.Run(tasks + "Item1");
            Assert.Equal(coins + 100, Coins);
            Assert.NotNull(Object.FindObjectOfType<DivinationPanel>());
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void TwoPlayersWhoWonLevelOneStandInItsRankByScore()
        {
            WinLevelOne(null);
            long first = UserDataManager.Instance.UserLevelData.GetScoreByLevelid(150001);
            // A second player, in the "other" folder, wins the same level after the first.
            WinLevelOne(System.IO.Path.Combine(m_Data, "other"));
            long second = UserDataManager.Instance.UserLevelData.GetScoreByLevelid(150001);

            Program.Run("click World/m_LevelButtonPanel/LevelButton0");
            EngineHost.RunSeconds(2f);
            Program.Run("call RankPanel ToggleClick " + (int)RankType.World);
            EngineHost.RunSeconds(2f);
            string rank = Program.Show();
            // The higher score is listed first, and the lower second with rank 2.
            Assert.Contains("m_RankPanel/m_Gird/Content/Item0/m_FriendScore \"" + System.Math.Max(first, second) + "\"", rank);
            Assert.Contains("m_RankPanel/m_Gird/Content/Item1/m_FriendScore \"" + System.Math.Min(first, second) + "\"", rank);
            Assert.Contains("m_RankPanel/m_Gird/Content/Item1/m_FriendRank \"2\"", rank);

            // A new best of the player's, after the first was sent, is sent too.
            int sent = m_Server.GetReceivedCommands().FindAll(c => c == "updatescore").Count;
            // A score 100 over the second player's is a new best.
            UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(150001, (int)second + 100, 1);
            EngineHost.RunSeconds(2f);
            Assert.Equal(sent + 1, m_Server.GetReceivedCommands().FindAll(c => c == "updatescore").Count);
            Assert.Empty(EngineHost.Exceptions);
        }
        [Fact]
        public void SharingAWinPaysTheShareRewardUntilTheDaysLimit()
        {
            StartPlayer(m_Server.Url);
            Program.Run("call Scene0Manager SocialLoginButtonClick");
            EngineHost.RunSeconds(4f);
            EnterBattle(1, false);
            for (int i = 0; i < 16 && Object.FindObjectOfType<UIGameEndPanel>() == null; i++)
            {
                PlayAMove();
            }
            EngineHost.RunSeconds(5f);
            // The share reward of the day: 50, 30, then 20 coins for the first three shares, nothing for the fourth.
            int coins = Coins;
            Assert.Contains("m_SharedRewardButton/m_RewardCount \"50\"", Program.Show());
            // The fourth share pays 0, so the coins stay where they were.
            foreach (int reward in new[] { 50, 30, 20, 0 })
            {
                Program.Run("call UIGameEndPanel OnShareButtonClick");
                EngineHost.RunSeconds(1f);
                coins += reward;
                Assert.Equal(coins, Coins);
                Program.Run("call GetRewardPanel OnExitButtonClick");
            }
            Assert.Empty(EngineHost.Exceptions);
        }
            // Starts a mode's battle from its panel and plays it, move after move, until its end panel T opens.
        private T PlayToItsEnd<T>(string start) where T : Object
        {
            // At most 12 moves, with four seconds after each, then eight seconds for the end
            // panel. Returns null if the panel never opened.
            StartFrom(start);
            for (int i = 0; i < 12 && Object.FindObjectOfType<T>() == null; i++)
            {
                PlayAMove();
                EngineHost.RunSeconds(4f);
            }
            EngineHost.RunSeconds(8f);
            return Object.FindObjectOfType<T>();
        }

        [Fact]
        public void AWantedRunsScoreIsStoredAndRanked()
        {
            EnterWorld();
            for (int id = 150001; id <= 150003; id++)
            {
                // A record of 1000 points and one star is saved for levels 1 to 3 before the panel
                // opens.
                UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(id, 1000, 1);
            }
            // The seven-day reward panel is closed before the wanted panel is opened.
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
            Program.Run("call GameUIManager OpenWantedPanel");
            // Five moves against the chain of wanted enemies; the run's end shows its score, which the server keeps.
            WantedEndPanel end = PlayToItsEnd<WantedEndPanel>("call WantedPanel OnStartButtonClick");
            Assert.NotNull(end);
            string score = end.m_Score.text;
            Assert.True(int.Parse(score) > 0);
            Assert.Contains("updatewantedscore", m_Server.GetReceivedCommands());
            Program.Run("call RankPanel ToggleClick " + (int)RankType.World);
            EngineHost.RunSeconds(2f);
            Assert.Contains("WantedEndPanel/m_RankPanel/m_Gird/Content/Item0/m_FriendScore \"" + score + "\"", Program.Show());
            Assert.Contains("fetchwantedrank", m_Server.GetReceivedCommands());
            Assert.Empty(EngineHost.Exceptions);
        }
        // A guest who has won levels 1 to 5 opens the weekly battle's panel.
        private void OpenWeekBattle()
        {
            EnterWorld();
            foreach (int id in new[] { 150001, 150002, 150003, 150004, 150005 })
            {
                UserDataManager.Instance.UserLevelData.SetAndSaveLevelRecord(id, 1000, 1);
            }
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");
            Program.Run("call GameUIManager OpenWeekBattlePanel");
        }

        // Starts a mode's battle from its panel and waits for the board to take the first move.
        private void StartFrom(string start)
        {
            Program.Run(start);
            EngineHost.RunSeconds(6f);
            m_Scene = Object.FindObjectOfType<PuzzlePanScene>();
            WaitForPlayer();
        }

        private void StartWeekBattle()
        {
            OpenWeekBattle();
            StartFrom("call WeekBattlePanel OnStartButtonClick");
        }

        /// <summary>
        /// The weekly target's count in the Battle HUD; Hud adds the "Battle/" prefix.
        /// </summary>
        private const string WeekTarget = "PANRoot/TargetPanel/UIPassLevelLimitItem2/m_Count";

        [Fact]
        public void AWeeklyBattlesScoreIsStoredAndItsThresholdRewardPaidOnce()
        {
            OpenWeekBattle();
            // Cash is read before the battle, so the gems paid at its end show in the difference.
            int cash = (int)UserDataManager.Instance.UserCurrencyData.Cash;
            // The boss's battle collects Warriors: the end shows the number collected, the score the server keeps.
            WeekBattleEndPanel end = PlayToItsEnd<WeekBattleEndPanel>("call WeekBattlePanel OnStartButtonClick");
            int collected = UserDataManager.Instance.UserInfoData.WeekBattleScore;
            Assert.True(collected >= 10, "collected " + collected);
            Assert.Equal("X" + collected, end.m_Score.text);
            Assert.Equal(collected.ToString(), Hud(WeekTarget));
            // Its gems: PerCashCount for each Warrior collected, shown and paid.
            int gems = GameManager.Instance.CurrentLevelData.WeekBattle.PerCashCount * collected;
            Assert.True(gems > 0);
            Assert.Equal(gems.ToString(), end.m_RewardCoin.text);
            Assert.Equal(cash + gems, (int)UserDataManager.Instance.UserCurrencyData.Cash);
            Assert.Contains("updateweekbattlescore", m_Server.GetReceivedCommands());
            Program.Run("call RankPanel ToggleClick " + (int)RankType.World);
            EngineHost.RunSeconds(2f);
            Assert.Contains("m_RankPanel/m_Gird/Content/Item0/m_FriendScore \"" + collected + "\"", Program.Show());
            Program.Run("call WeekBattleEndPanel OnExitButtonClick");
            EngineHost.RunSeconds(6f);
            Program.Run("call SevenDayRewardPanel OnExitButtonClick");

            // The day's first threshold (10) is reached: its 100 coins, once.
            Program.Run("call GameUIManager OpenWeekBattlePanel");
            int coins = Coins;
            const string daily = "click GameManager/m_Canvas/WeekBattlePanel/m_DailyGird/Content/Item0";
            Program.Run(daily);
            Assert.Equal(coins + 100, Coins);
            Program.Run("call GetRewardPanel OnExitButtonClick");
            Program.Run(daily);
            Assert.Equal(coins + 100, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void APlainMatchOfThreeWarriorsCountsThreeTowardTheWeeklyTargetAndFillsTheRage()
        {
            StartWeekBattle();
            Assert.Equal("0", Hud(WeekTarget));
            Assert.Equal("0/30", Hud("PANRoot/RageManager/m_totalText"));

            // The round of the match, before what falls in its place lines up more.
            Program.Run("drag 1 4 right");
            // The target is read each frame, for 90 frames at most, so it is caught after the
            // first elimination and before falling blocks line up more.
            for (int i = 0; i < 90 && Hud(WeekTarget) == "0"; i++)
            {
                EngineHost.RunFrame();
            }
            Assert.Equal("3", Hud(WeekTarget));
            // The rage fills by the blocks eliminated, shown once the board settles.
            WaitForPlayer();
            EngineHost.RunSeconds(1f);
            Assert.True(int.Parse(Hud("PANRoot/RageManager/m_totalText").Split('/')[0]) >= 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ARoundInWhichAMatchSetsOffASpecialCountsEachRemovedWarriorOnce()
        {
            StartWeekBattle();
            // Four Warriors leave the column block at (2,4); the Warrior taken to (2,2) lines up three with it and the
            // column goes. The target counts the Warriors that left the board, each once.
            List<CoreBlock> before = Blocks();
            Program.Run("drag 2 5 down");
            WaitForPlayer();
            List<CoreBlock> after = Blocks();
            // Blocks are compared as objects: a Warrior still on the board, moved or not, is not
            // counted.
            int removed = before.Count(b => !after.Contains(b) && b.MatchType == MatchType.Warrior);
            Assert.Equal(removed.ToString(), Hud(WeekTarget));
            Assert.Equal(FindBlockMethods.Column, At(2, 4).Data.ExplodeData.ExplodeType);

            before = Blocks();
            Program.Run("drag 3 2 left");
            WaitForPlayer();
            after = Blocks();
            removed += before.Count(b => !after.Contains(b) && b.MatchType == MatchType.Warrior);
            // More than 7 Warriors removed over the two rounds.
            Assert.True(removed > 7, "removed " + removed);
            Assert.Equal(removed.ToString(), Hud(WeekTarget));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AColourBlockMadeWhereTheOtherMatchOfTheSwapClearedTheCellIsShownAndClearsItsColour()
        {
            EnterBattle(1);
            // The column block taken up lines up three Warriors in row 1 and goes off first: its column clears (2,0),
            // where the Wizard brought down lines up five, whose colour block is made there.
            LayOut("Wa  Wa  Wi  Sn  Wi  He  Wa  Sn  Wi",
                   "Wi  Wi Wa|  Wi  Wi  Sn  Wi  He  Wa");
            Program.Run("drag 2 0 up");
            WaitForPlayer();

            Assert.Equal((int)BlockType.MatchFive, At(2, 0).ID);
            // The wrapper on each cell and the block on that cell must point at each other.
            Assert.All(m_Scene.Pan.ValidCoords, c => Assert.Same(m_Scene[c], At(c.x, c.y).Wrapper));
            Assert.All(m_Scene.Pan.ValidCoords, c => Assert.Same(At(c.x, c.y), m_Scene[c].Block));
            // The colour of the block at (2,1), read before the drag. Dragging the colour block up
            // into that block clears every block of the colour and the colour block itself.
            MatchType colour = At(2, 1).MatchType;
            List<CoreBlock> ofColour = Blocks().Where(b => b.MatchType == colour).ToList();
            Assert.Equal("dragged 2 0 up", Program.Run("drag 2 0 up"));
            WaitForPlayer();
            Assert.DoesNotContain(Blocks(), b => ofColour.Contains(b) || b.ID == (int)BlockType.MatchFive);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void BlackSpecialsOfTheLastBonusGoOffWithTheirEffects()
        {
            EnterBattle(1);
            // The Black brought down lines up three with the Black row block and 5x5 block of row 0: both go off.
            LayOut("Wi  He  Bl  Sn  Wi  He  Wa  Sn  Wi",
                   "Bl- Blo Wi  He  Wa  Sn  Wi  He  Wa");
            List<CoreBlock> cleared = Enumerable.Range(0, 9).Select(x => At(x, 0)).Concat(new[] { At(0, 2), At(3, 2) }).ToList();
            Program.Run("drag 2 1 down");
            WaitForPlayer();

            Assert.DoesNotContain(Blocks(), b => cleared.Contains(b));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
