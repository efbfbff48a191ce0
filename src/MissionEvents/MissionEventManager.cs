/*
 * Turns mission goal events into game effects: the numeric Type of a QuestGoalEventsData picks a
 * handler that gives the player a key buff, records a maze group or part id on LevelTreeNode,
 * shows a localized message on the run-mode screen, or runs a bonus and saves its result. One
 * shared instance is created lazily and reached through Instance.
 */
using UnityEngine;
using evbenia.data;
using content;

namespace MissionEvents {
    public class MissionEventManager {
        private static MissionEventManager _instance;
        public MissionEventManager() {
        }

        /// <summary>
        /// Creates the instance on first read; the public constructor still allows other instances.
        /// </summary>
        public static MissionEventManager Instance {
            get {
                if (_instance == null) {
                    _instance = new MissionEventManager();
                }

                return _instance;
            }
        }

        public void Execute(QuestGoalEventsData questEvent) {
            if (questEvent == null) {
                return;
            }

            // Type is cast to EventMissions; values matching no case fall through the switch and
            // nothing happens.
            switch ((EventMissions)questEvent.Type) {
                case EventMissions.OPEN_GATE: {
                    OpenGate(questEvent.Value1);
                    break;
                }

                case EventMissions.LOAD_GROUP_MAZE: {
                    LoadGroupMaze(questEvent.Value1);
                    break;
                }

                case EventMissions.LOAD_MAZE: {
                    LoadMaze(questEvent.Value1);
                    break;
                }

                case EventMissions.OUTPUT_MESSAGE: {
                    OutputMessage(questEvent.Text);
                    break;
                }

                case EventMissions.APPLY_BONUS: {
                    // Only a non-null CommandResult is passed on for saving.
                    evbenia.network.CommandResult bonusResult = BonusesStorage.Get.run(questEvent.Value1);
                    if (bonusResult != null) {
                        RunModeBonusManager.Get.SaveResultByBonus(bonusResult, true, true);
                    }
                    break;
                }
            }
        }

        private void OpenGate(int keyId) {
            // If the player object lacks PlayerBuffsContainer, this logs a warning and no key is
            // added.
            PlayerBuffsContainer playerModifiers = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();
            if (playerModifiers == null) {
                Debug.LogWarning("MissionEventManager(OpenGate): playerModifiers not found on object Player!");
                return;
            }
            playerModifiers.AddBuff(new Key(keyId, false));
        }

        private void LoadGroupMaze(int groupMazeId) {
            // Only records the id on LevelTreeNode; nothing is loaded in this method.
            LevelTreeNode.CurrentGroupId = groupMazeId;
        }

        private void LoadMaze(int mazeId) {
            LevelTreeNode.NextPartId = mazeId;
        }

        private void OutputMessage(string message) {
            // Text is used as a localization key and is translated before display.
            string text = LocalizationStorage.text(message);

            RunModeScreen runModeScreen = (RunModeScreen)ScreenManager.Get.runModeScreen;

            // If the cast screen is null, this logs a warning and shows nothing.
            if (runModeScreen == null) {
                Debug.LogWarning("MissionEventManager(OutputMessage): RunModeScreen is not current screen!");
                return;
            }

            runModeScreen.ShowText(text, 5f);
        }
    }
}
