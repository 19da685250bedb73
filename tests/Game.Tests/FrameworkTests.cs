/*
 * Checks pieces of the framework beneath the Player's screens, on the engine host that the
 * constructor resets before each test: a built-in table loading into its data manager, a sequence
 * driving its node once per frame, the unlock cloud closing on a timer, and the shuffle that
 * random picks rely on. Each test builds its own objects and advances time only through
 * EngineHost, so what it asserts depends on the frames or seconds it runs.
 */
using System.Collections.Generic;
using Garvibex;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, as Unity's player is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            // xUnit makes a new instance for each test, so this reset runs before every test and
            // clears objects and timers the previous test left in the shared world.
            EngineHost.Reset();
        }

        [Fact]
        public void BuiltInTableLoadsThroughGameDataBase()
        {
            BlockEffectDataManager manager = BlockEffectDataManager.Instance;
            // The manager is a singleton shared across tests, so it is emptied first and the
            // built-in table becomes the only data it holds.
            manager.ResetData();

            Assert.True(manager.LoadDataFromAsset(new BuildinBlockEffectData().BlockEffectData));

            BlockEffectData green = manager.GetData(1);
            Assert.Equal(new List<string> { "FX_basic_green" }, green.EliNames);
            Assert.Equal(2f, green.EliTime);
            // An id missing from the table gives null instead of throwing.
            Assert.Null(manager.GetData(999999));
        }

        private class CountdownNode : SequenceNode
        {
            /// <summary>
            /// Counts the calls so the test can prove the node stops being updated once it has
            /// finished.
            /// </summary>
            public int Updates;

            public override void Update()
            {
                Updates++;
                if (Updates == 3)
                {
                    // Finishing on the third update means frames 1 and 2 leave the sequence
                    // running and frame 3 ends it.
                    Finish();
                }
            }
        }

        [Fact]
        public void SequenceRunsItsNodesEachFrameThenFinishesAndGoes()
        {
            CoreSequence sequence = new GameObject("Sequence").AddComponent<CoreSequence>();
            CountdownNode node = new CountdownNode();
            bool finished = false;
            sequence.OnFinish = () => finished = true;
            sequence.AddNode(node);

            // After two frames Updates is 2 and the node has not called Finish yet.
            EngineHost.RunFrames(2);
            Assert.False(finished);

            // The third frame finishes the node, and the fourth checks that a finished sequence
            // neither updates the node again (Updates stays 3) nor survives.
            EngineHost.RunFrames(2);
            Assert.True(finished);
            Assert.Equal(3, node.Updates);
            // Unity's overloaded == reports a destroyed object as null, which Assert.Null on the
            // reference would not see.
            Assert.True(sequence == null);
        }

        [Fact]
        public void UnlockCloudCloseAfterTheUnityTimerFires()
        {
            UnLockCloud cloud = EngineHost.Build("UnLockCloud", typeof(UnLockCloud)).GetComponent<UnLockCloud>();

            cloud.RefreshLock(1f);
            Assert.True(cloud.m_Animator.gameObject.activeSelf);
            // RefreshLock(1f) places the small cloud at y ≈ -138.92, compared to two decimal
            // places.
            Assert.Equal(-138.92f, cloud.m_MinCloud.transform.localPosition.y, 2);

            cloud.UnLockAnim();
            EngineHost.RunSeconds(1.5f);
            // At 1.5 s after UnLockAnim the animator object is still active, and by 2.5 s it has
            // closed, so the timer fires somewhere between those two points.
            Assert.True(cloud.m_Animator.gameObject.activeSelf);

            EngineHost.RunSeconds(1f);
            Assert.False(cloud.m_Animator.gameObject.activeSelf);
        }

        // The board's random picks (last bonus, skill targets, reshuffle) take up to every block of the board through it.
        [Fact]
        public void ShuffleKeepsEveryItemOfABoardSizedListAndEachCanComeFirst()
        {
            List<int> items = new List<int>();
            // Eighty-one items, the size of the list the board passes through the shuffle.
            for (int i = 0; i < 81; i++)
            {
                items.Add(i);
            }
            HashSet<int> firsts = new HashSet<int>();
            // Each round gives every item a 1/81 chance of coming first, so the chance that any
            // item never leads in 20000 rounds is about 81 × (80/81)^20000, far too small to make
            // the test flaky.
            for (int round = 0; round < 20000; round++)
            {
                // A copy is shuffled so that items stays in order for the comparison below.
                List<int> shuffled = CoreUtility.Shuffle(new List<int>(items));
                firsts.Add(shuffled[0]);
                // Sorting and comparing with the original shows that no item was lost or
                // duplicated, whatever the order.
                shuffled.Sort();
                Assert.Equal(items, shuffled);
            }
            Assert.Equal(81, firsts.Count);
        }
    }
}
