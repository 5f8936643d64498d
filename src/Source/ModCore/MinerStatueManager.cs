/*
 * Tracks built miner statues and switches each one's global bonus on or off. Each construction
 * event gives the new statue the next bonus type in a rotating order and records the pair in two
 * parallel lists; deconstruction removes the pair. applyBonuses runs after each change, each new
 * day and after loading. It adds a modifier to one of four game properties when an active statue
 * holds that bonus, and removes it otherwise. The lists, counter and properties are saved through
 * manual serialization.
 */
using System;
using Mafi;
using Mafi.Collections;
using Mafi.Core;
using Mafi.Core.Entities.Static;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Simulation;
using Mafi.Serialization;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.IdsCore;
using Mafi.Core.Entities;

namespace MinerStatueMOD;

[GlobalDependency(RegistrationMode.AsEverything, false, false)]
[ManuallyWrittenSerialization]
public class MinerStatueManager {

  private const int BONUS_TYPE_COUNT = 4;

  /// <summary>
  /// The four static arrays are indexed by bonus type 0 to 3, so they must keep the same order and
  /// a length of BONUS_TYPE_COUNT.
  /// </summary>
  private static readonly PropertyId<Percent>[] BONUS_PROPERTY_IDS = new PropertyId<Percent>[] {
      PropertyIds.TrucksCapacityMultiplier,
      PropertyIds.VehiclesFuelConsumptionMultiplier,
      PropertyIds.WorldMinesEfficiency,
      PropertyIds.UnityProductionMultiplier
  };

  private static readonly Percent[] BONUS_VALUES = new Percent[] {
      25.Percent(),
      (-25).Percent(),
      5.Percent(),
      5.Percent()
  };

  /// <summary>
  /// Each name keys the modifier this manager adds to, or removes from, the matching property.
  /// </summary>
  private static readonly string[] BONUS_OWNERS = new string[] {
      "MinerStatueManagerBonus_TrucksCapacity",
      "MinerStatueManagerBonus_FuelConsumption",
      "MinerStatueManagerBonus_WorldMines",
      "MinerStatueManagerBonus_Unity"
  };

  private static readonly string[] BONUS_ICONS = new string[] {
      "Assets/Base/Icons/Edicts/TrucksCapacity.svg",
      "Assets/Base/Icons/Edicts/FuelReduced.svg",
      "Assets/Base/Icons/Edicts/WorldMinesEfficiency.svg",
      "Assets/Base/Icons/Edicts/UnityIncreased.svg"
  };

  /// <summary>
  /// Parallel to m_bonusTypes: the bonus at index i belongs to the statue at index i, so every add
  /// and remove must change both lists.
  /// </summary>
  private readonly Lyst<Statue> m_statues;

  private readonly Lyst<int> m_bonusTypes;

  /// <summary>
  /// Counts every miner statue ever built and never decreases, so deconstruction does not reset the
  /// rotation.
  /// </summary>
  private int m_constructionCounter;

  private readonly IProperty<Percent>[] m_properties;

  private static readonly Action<object, BlobWriter> s_serializeDataDelayedAction = (obj, writer) => ((MinerStatueManager)obj).SerializeData(writer);

  private static readonly Action<object, BlobReader> s_deserializeDataDelayedAction = (obj, reader) => ((MinerStatueManager)obj).DeserializeData(reader);

  public static void Serialize(MinerStatueManager value, BlobWriter writer) {

    if (writer.TryStartClassSerialization(value)) {

      writer.EnqueueDataSerialization(value, s_serializeDataDelayedAction);
    }
  }

  public static MinerStatueManager Deserialize(BlobReader reader) {

    MinerStatueManager result;
    if (reader.TryStartClassDeserialization(out result)) {

      reader.EnqueueDataDeserialization(result, s_deserializeDataDelayedAction);
    }
    return result;
  }

  protected virtual void SerializeData(BlobWriter writer) {

    Lyst<Statue>.Serialize(m_statues, writer);
    Lyst<int>.Serialize(m_bonusTypes, writer);
    writer.WriteInt(m_constructionCounter);
    writer.WriteGeneric(m_properties);
  }

  /// <summary>
  /// Fields are read in the same order SerializeData wrote them. Readonly fields are assigned
  /// through SetField. initSelf is registered so that modifiers are reapplied from the loaded
  /// statues.
  /// </summary>
  protected virtual void DeserializeData(BlobReader reader) {

    reader.SetField(this, "m_statues", Lyst<Statue>.Deserialize(reader));
    reader.SetField(this, "m_bonusTypes", Lyst<int>.Deserialize(reader));
    m_constructionCounter = reader.ReadInt();
    reader.SetField(this, "m_properties", reader.ReadGenericAs<IProperty<Percent>[]>());
    reader.RegisterInitAfterLoad(this, "initSelf", InitPriority.Low);
  }

  [InitAfterLoad(InitPriority.Low)]
  private void initSelf() {
    applyBonuses();
  }
  public MinerStatueManager(ICalendar calendar, IConstructionManager constructionManager, IPropertiesDb propertiesDb) {
    m_statues = new Lyst<Statue>();
    m_bonusTypes = new Lyst<int>();
    m_constructionCounter = 0;
    m_properties = new IProperty<Percent>[BONUS_TYPE_COUNT];
    for (int i = 0; i < BONUS_TYPE_COUNT; i++) {
      m_properties[i] = propertiesDb.GetProperty<Percent>(BONUS_PROPERTY_IDS[i]);
    }
    constructionManager.EntityConstructed.Add(this, entityConstructed);
    constructionManager.EntityStartedDeconstruction.Add(this, entityDeconstructionStarted);
    calendar.NewDay.Add(this, onNewDay);
    Log.Info("[MinerStatueMOD] MinerStatueManager initialized");
  }
  private void entityConstructed(IStaticEntity entity) {
    Statue statue = entity as Statue;
    // Only statues whose prototype names this class as their manager are tracked.
    if (statue == null || statue.Prototype.Manager != GetType()) {
      return;
    }
    // For example, with three statues built before, the counter is 3 and the new statue gets type
    // 3. The fifth statue wraps to type 0 and repeats the first bonus. Removing a statue does not
    // free its type, because the counter keeps growing.
    int bonusType = m_constructionCounter % BONUS_TYPE_COUNT;
    m_constructionCounter++;
    m_statues.Add(statue);
    m_bonusTypes.Add(bonusType);
    Log.Info("[MinerStatueMOD] MinerStatue constructed, assigned bonus type " + bonusType + " (" + getBonusName(bonusType) + "), total built=" + m_constructionCounter);
    applyBonuses();
  }

  private void entityDeconstructionStarted(IStaticEntity entity) {
    Statue statue = entity as Statue;
    if (statue == null || statue.Prototype.Manager != GetType()) {
      return;
    }
    // Removal happens when deconstruction starts, so the bonus ends before the building is gone.
    // Statues not in the list are ignored.
    int index = m_statues.IndexOf(statue);
    if (index >= 0) {
      int bonusType = m_bonusTypes[index];
      m_statues.RemoveAt(index);
      m_bonusTypes.RemoveAt(index);
      Log.Info("[MinerStatueMOD] MinerStatue deconstructed, removed bonus type " + bonusType + " (" + getBonusName(bonusType) + "), remaining=" + m_statues.Count);
      applyBonuses();
    }
  }

  private void onNewDay() {
    applyBonuses();
  }

  /// <summary>
  /// A bonus applies while any statue with that type is active. Two statues with the same type
  /// still give one modifier, not a doubled one.
  /// </summary>
  private void applyBonuses() {
    for (int i = 0; i < BONUS_TYPE_COUNT; i++) {
      bool isActive = false;
      for (int j = 0; j < m_statues.Count; j++) {
        if (m_bonusTypes[j] == i && m_statues[j].IsActive) {
          isActive = true;
          break;
        }
      }
      if (isActive) {
        m_properties[i].AddOrSetModifier(BONUS_OWNERS[i], BONUS_VALUES[i], Option<string>.None);
      }

      else {
        m_properties[i].TryRemoveModifier(BONUS_OWNERS[i]);
      }
    }
  }

  /// <summary>
  /// Stays true after the first miner statue is built, even if all of them have since been removed.
  /// </summary>
  public bool HasBuiltAnyStatue {
    get {
      return m_constructionCounter > 0;
    }
  }

  public int GetBonusTypeForStatue(Statue statue) {
    int index = m_statues.IndexOf(statue);
    if (index < 0) {
      return -1;
    }
    return m_bonusTypes[index];
  }

  public string GetBonusName(int bonusType) {
    return getBonusName(bonusType);
  }

  /// <summary>
  /// Expects a type from 0 to 3, as returned by GetBonusTypeForStatue; other values fall outside
  /// the arrays.
  /// </summary>
  public Percent GetBonusValue(int bonusType) {
    return BONUS_VALUES[bonusType];
  }

  public string GetBonusIcon(int bonusType) {
    return BONUS_ICONS[bonusType];
  }

  private string getBonusName(int bonusType) {
    switch (bonusType) {
      case 0:
        return ModTranslation.Get("+25% Trucks Capacity");
      case 1:
        return ModTranslation.Get("-25% Fuel Consumption");
      case 2:
        return ModTranslation.Get("+5% World Mines Efficiency");
      case 3:
        return ModTranslation.Get("+5% Unity from Settlements");
      default:
        return "Unknown";
    }
  }
}
