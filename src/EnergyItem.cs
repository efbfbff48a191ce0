/*
 * An energy pickup whose presence EnergyDropController decides on each pool activation; while
 * active it adds its score to the level total once when the player comes near, shows or hides
 * itself to match that decision, and on collection adds its score to the player and fires an
 * energy event.
 */
using UnityEngine;
using evbenia;
using player;

public class EnergyItem : Item
{
    public int ScoreCost = 0;
    bool _avalible;
    static int _energyScore = 0;
    readonly EventData _eventData = new EventData(null);
    readonly ArtifactsDropScoreEvent _eventParam = new ArtifactsDropScoreEvent();
    bool isScoreAddToTotal = false;
    protected override void OnPoolActivate()
    {
        base.OnPoolActivate();

        _avalible = EnergyDropController.Get.TryToGetEnergy();

        if (ScoreCost <= 0)
        {
            // The parsed setting is cached in a static shared by all instances; zero counts as not
            // yet loaded.
            if (_energyScore == 0)
                _energyScore = int.Parse(SettingsStorage.Get.getString(SETTING.ENERGY_SCORE));

            ScoreCost = _energyScore;
        }
        isScoreAddToTotal = false;
    }

    protected override void UpdateItem()
    {
        if (!isScoreAddToTotal && PlayerMotor.Get != null)
        {
            // Distance is measured in the XZ plane as dx plus dz, so offsets of 1 and 2 give 3.
            float dx = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
            float dz = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);
            if (dx + dz <= global::player.LevelState.RADIUS_TOTAL_SCORE)
            {
                isScoreAddToTotal = true;
                global::player.LevelState.Get.TotalScore += ScoreCost;
            }
        }
        base.UpdateItem();
        UpdateEnergyState();
    }

    protected override void AffectPlayer()
    {
        // Complete is set when the energy was not granted, so a hidden item scores nothing.
        if (_state == State.Complete)
            return;

        global::player.PlayerLevelInfo currentPlayerLevelInfo = global::player.PlayerLevelInfo.Get;
        currentPlayerLevelInfo.currentScore += ScoreCost;
        EnergyDropController.Get.CollectEnergy();

        _eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Energy;
        // The count is the controller's running total after this collection, not this item's cost.
        _eventParam.count = EnergyDropController.Get.CollectedEnergy;
        _eventParam.artikulId = -1;
        _eventData.Data = _eventParam;

        EventManager.Get.FireEvent((EngineEvent)InGameEvents.ARTIFACTS_DROP__ENERGY_CREATED, _eventData);
        EventManager.Get.CommitSyncEvents();

        base.AffectPlayer();
    }

    void UpdateEnergyState()
    {
        // Т.к. Энергия представляет -
        // данные геймплея, если она выбрана для появления,
        // но уровень был пройден другим способом, то необходимо убрать энергию
        // если игрок по ней прошел, то все ок оно и так спрячется.
        // Но энергия при этом должна была появиться
        if (_avalible && !gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (!_avalible && gameObject.activeSelf)
        {
            _state = State.Complete;
            gameObject.SetActive(false);
        }
    }
}
