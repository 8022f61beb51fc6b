using System;
using System.Collections.Generic;
using UnityEngine;
using Talvovik.EntitySystem;
using Talvovik.Mechanics;

/// <summary>
/// Loads the game data (the config TextAssets, then the player's save) into the EntitySystem and
/// runs the rules that start from it: time attributes, achievements, actions, daily reward, level up.
/// </summary>
public class TalvovikManager : MonoBehaviour
{
	public static readonly string SAVE_KEY = "TalvovikSave";

	public TalvovikAsset[] configFiles;
	public ComponentDescriptor[] componentDescriptors;
	public AchievementAsset achievementAsset;
	public TimeAttributes timeAttributes = new TimeAttributes();

	public event Action OnFinishLoading;

	public LoaderSystem loaderSystem;
	public Attributes<IStat> attributes;
	public IEntity entityAttributes;
	public IEntity entityActions;
	private bool finished;
	private static AchievementNotifier achievementNotifier;

	public static TalvovikManager Instance { get; private set; }

	void Awake()
	{
		// A reloaded loader scene brings a new manager, which replaces the kept one and loads again;
		// the old one is deactivated at once so that GameObject.Find("Talvovik") finds the new one.
		if (Instance != null && Instance != this) {
			Instance.gameObject.active = false;
			Destroy(Instance.gameObject);
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		EntitySystem.Clear();
		loaderSystem = new LoaderSystem(componentDescriptors);
		foreach (TalvovikAsset asset in configFiles) {
			Load(asset.configFile.text);
		}
		Load(achievementAsset.configFile.text);
		Load(PlayerPrefs.GetString(SAVE_KEY, "[]"));
		entityAttributes = EntitySystem.FindEntity("Stats/Attributes");
		entityActions = EntitySystem.FindEntity("Actions");
		attributes = new Attributes<IStat>(entityAttributes);
		timeAttributes.Update();
		AchievementSystem.LoadAchievements(EntitySystem.FindEntity(achievementAsset.rootEntity), EntitySystem.FindEntity(achievementAsset.baseStatEntity), achievementAsset.onlyOnce, achievementAsset.progressive);
		// The pop-up publisher joins once, after the load, so that badges already earned open no pop-up.
		if (achievementNotifier == null) {
			achievementNotifier = new AchievementNotifier();
			AchievementSystem.AddPublisher(achievementNotifier);
		}
		attributes["CurrentExp"].PropertyChanged["Value"].OnChange += OnExpChanged;
		Save();
	}

	/// <summary>
	/// OnFinishLoading is raised on the first frame, after every Start of the scene (VersionUpdater's
	/// included); the daily reward waits for a later frame, when the next scene listens to rewards.
	/// </summary>
	void Update()
	{
		if (!finished) {
			finished = true;
			if (OnFinishLoading != null) {
				OnFinishLoading();
			}
		} else if (timeAttributes.NewDayFlag.Value == 1) {
			timeAttributes.NewDayFlag.Value = 0;
			RewardSystem.applyRewards(EntitySystem.FindEntity("Rewards/DailyReward"), entityAttributes);
			Save();
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			Save();
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	/// <summary>
	/// Each level up pays the exp the LevelUp requirement asks for and grants its rewards. The level
	/// ups run on a copy of the stats, then each rewarded stat gets once what they added to it: several
	/// levels gained together make one Level change, and a reward granted meanwhile stays.
	/// </summary>
	private void OnExpChanged(object sender, EventArgs e)
	{
		IEntity levelUp = EntitySystem.FindEntity("Rewards/LevelUp");
		ICollection<IRequirement> unmet;
		if (!RequirementSystem.check(levelUp, entityAttributes, out unmet)) {
			return;
		}
		IEntity copy = new Entity("Attributes");
		foreach (IEntity stat in entityAttributes.FindChild<IStat>()) {
			new Entity(stat.Name) { Parent = copy }.Add<IStat>(new BaseStat(stat.Get<IStat>().Value));
		}
		do {
			RewardSystem.applyRewards(levelUp, copy);
		} while (RequirementSystem.check(levelUp, copy, out unmet));
		foreach (IEntity stat in copy.Childs) {
			stat.Get<IStat>().Value -= attributes[stat.Name].Value;
		}
		foreach (IEntity reward in levelUp.FindChild<IReward>()) {
			attributes[reward.Get<IReward>().Stat].Value += copy.FindChild(reward.Get<IReward>().Stat).Get<IStat>().Value;
		}
	}

	private void Load(string json)
	{
		foreach (IDictionary<string, object> entity in (Array)JsonFx.Json.JsonReader.Deserialize(json)) {
			loaderSystem.LoadSingleEntity(entity, null);
		}
	}

	public bool doAction(string action)
	{
		ICollection<IConsumable> unpaid;
		return UnlockSystem.unlock(entityActions.FindChild(action), entityAttributes, out unpaid);
	}

	public void Save()
	{
		PlayerPrefs.SetString(SAVE_KEY, GetDataToCloud());
	}

	/// <summary>
	/// Saves the children of data (entities read from the cloud) as the player's save.
	/// </summary>
	public void Save(IEntity data)
	{
		PlayerPrefs.SetString(SAVE_KEY, LoaderSystem.ToJson(data.Childs));
	}

	public string GetDataToCloud()
	{
		return LoaderSystem.ToJson(new IEntity[] { EntitySystem.FindEntity("Stats") });
	}
}

/// <summary>
/// Reads and writes entities as {"name", "components": {interface: {property: value}}, "children"}.
/// </summary>
public class LoaderSystem
{
	private Dictionary<string, Type> types = new Dictionary<string, Type>();
	private Dictionary<string, Type> implementations = new Dictionary<string, Type>();

	public LoaderSystem(ComponentDescriptor[] descriptors)
	{
		foreach (ComponentDescriptor descriptor in descriptors) {
			types[descriptor.interfaceName] = FindType(descriptor.interfaceName);
			implementations[descriptor.interfaceName] = FindType(descriptor.implementationName);
		}
	}

	private static Type FindType(string name)
	{
		foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
			foreach (Type type in assembly.GetTypes()) {
				if (type.Name == name && typeof(IEntityComponent).IsAssignableFrom(type)) {
					return type;
				}
			}
		}
		throw new TypeLoadException(name);
	}

	public void LoadMultipleEntity(IDictionary<string, object>[] data, IEntity root)
	{
		foreach (IDictionary<string, object> entity in data) {
			LoadSingleEntity(entity, root);
		}
	}

	/// <summary>
	/// An entity named like one already at the same place (a root, or a child of root) is merged:
	/// its components' values are set (a component of another class is replaced) and its children merged the same way.
	/// </summary>
	public IEntity LoadSingleEntity(IDictionary<string, object> data, IEntity root)
	{
		string name = (string)data["name"];
		IEntity entity = root == null ? EntitySystem.FindEntity(name) : root.FindChild(name);
		if (entity == null) {
			entity = EntitySystem.CreateEntity(name);
			entity.Parent = root;
		}
		object value;
		if (data.TryGetValue("components", out value)) {
			foreach (KeyValuePair<string, object> component in (IDictionary<string, object>)value) {
				// A component of the same class keeps its listeners: only its values are set.
				IEntityComponent instance = entity.Contains(component.Key) ? entity.Get(component.Key) : null;
				bool keep = instance != null && instance.GetType() == implementations[component.Key];
				if (!keep) {
					instance = (IEntityComponent)Activator.CreateInstance(implementations[component.Key]);
				}
				foreach (KeyValuePair<string, object> property in (IDictionary<string, object>)component.Value) {
					instance[property.Key] = property.Value;
				}
				if (!keep) {
					entity.Remove(component.Key);
					entity.Add(types[component.Key], instance);
				}
			}
		}
		if (data.TryGetValue("children", out value)) {
			foreach (IDictionary<string, object> child in (Array)value) {
				LoadSingleEntity(child, entity);
			}
		}
		return entity;
	}

	public static string ToJson(IEntity[] entities)
	{
		return LitJson.JsonMapper.ToJson(ToData(entities));
	}

	private static List<object> ToData(IEntity[] entities)
	{
		List<object> result = new List<object>();
		foreach (IEntity entity in entities) {
			Dictionary<string, object> components = new Dictionary<string, object>();
			foreach (string type in entity.ComponentsTypes) {
				IEntityComponent component = entity.Get(type);
				Dictionary<string, object> properties = new Dictionary<string, object>();
				foreach (string property in component.PropertyNames) {
					object value = component[property];
					properties[property] = value is Enum ? value.ToString() : value;
				}
				components[type] = properties;
			}
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["name"] = entity.Name;
			data["components"] = components;
			data["children"] = ToData(entity.Childs);
			result.Add(data);
		}
		return result;
	}
}
