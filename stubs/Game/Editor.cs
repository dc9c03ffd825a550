// Stand-in for the game's unit editor (Landfall.TABS.UnitEditor): the editor manager with what a
// unit wears, its UI pages, the clothing type buttons and the item cells a person clicks. Not the
// game: plain working versions of what the plugin calls, written from its calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Landfall.TABS.UnitEditor
{
    public class UnitEditorManager : MonoBehaviour
    {
        public class EquipedItemWrapper
        {
            public CharacterItem prop, spawnedProp;
            public PropItemData propData;
            public ColorPaletteData[] colors = new ColorPaletteData[2];
            public override string ToString()
            {
                return prop.Entity.Name + " [" + string.Join(", ", colors.Select(c => c?.m_name ?? "-")) + "] " + propData
                    + " worn scale " + spawnedProp.transform.localScale + " at " + spawnedProp.transform.localPosition;
            }
        }
        public class EquipedClothingWrapper : EquipedItemWrapper { }
        public class EquipedWeaponWrapper : EquipedItemWrapper
        {
            public ProjectileEntity projectile;
            public override string ToString() { return base.ToString() + " projectile " + (projectile?.Entity.Name ?? "-"); }
        }
        public class EquipedSpecialAbility
        {
            public SpecialAbility ability;
            public override string ToString() { return ability.Entity.Name; }
        }
        public class UnitBaseWrapper
        {
            public string BaseDisplayName;
            public Sprite BaseIcon;
            public UnitBlueprint UnitBaseBlueprint;
            public CharacterItem.UnitBaseRestrictions UnitBaseRestriction;
            public override string ToString() { return BaseDisplayName + " (" + UnitBaseBlueprint.UnitBase.name + ")"; }
        }

        public Team currentTeam = Team.Red;
        public UnitBaseWrapper[] UnitBases;
        public UnitEditorUIManager UIManager;
        List<EquipedClothingWrapper> equipedClothes = new List<EquipedClothingWrapper>();
        EquipedWeaponWrapper mainHandWeapon, offhandWeapon;
        List<EquipedSpecialAbility> equipedAbilities = new List<EquipedSpecialAbility>();
        UnitBlueprint blueprint;

        void Awake()
        {
            UIManager = FindObjectOfType<UnitEditorUIManager>();
            UnitBases = LandfallUnitDatabase.GetDatabase().UnitBaseList.Select(b => new UnitBaseWrapper
            {
                BaseDisplayName = b.GetComponent<Unit>().Entity.Name,
                UnitBaseBlueprint = new UnitBlueprint { Entity = new DatabaseEntity { Name = "Custom Unit" }, UnitBase = b },
            }).ToArray();
            UIManager.InitlizeUnitBaseButtons(UnitBases);
            blueprint = new UnitBlueprint(UnitBases[0].UnitBaseBlueprint);
        }

        UnitBlueprint GetBlueprint()
        {
            blueprint.m_props = equipedClothes.Select(c => c.prop.gameObject).ToArray();
            return blueprint;
        }

        T Wear<T>(CharacterItem item) where T : EquipedItemWrapper, new()
        {
            var spawned = Instantiate(item.gameObject);
            spawned.transform.SetParent(GameObject.Find("Unit").transform);
            spawned.transform.localScale = Vector3.one;
            var wrapper = new T { prop = item, spawnedProp = spawned.GetComponent<CharacterItem>(), propData = new PropItemData { m_scale = item.transform.localScale } };
            wrapper.spawnedProp.SetPropData(wrapper.propData);
            return wrapper;
        }

        public void EquipNewProp(CharacterItem item)
        {
            equipedClothes.Add(Wear<EquipedClothingWrapper>(item));
            UIManager.ShowWorn(equipedClothes, equipedAbilities);
        }

        public void RemoveProp(EquipedClothingWrapper wrapper)
        {
            equipedClothes.Remove(wrapper);
            Destroy(wrapper.spawnedProp.gameObject);
            UIManager.ShowWorn(equipedClothes, equipedAbilities);
        }

        public void ClearClothes()
        {
            foreach (var wrapper in equipedClothes.ToList()) RemoveProp(wrapper);
        }

        public void SpawnWeapon(CharacterItem weapon, bool mainHand)
        {
            var old = mainHand ? mainHandWeapon : offhandWeapon;
            if (old != null) Destroy(old.spawnedProp.gameObject);
            var wrapper = Wear<EquipedWeaponWrapper>(weapon);
            if (mainHand) mainHandWeapon = wrapper; else offhandWeapon = wrapper;
        }

        public void EquipProjectile(ProjectileEntity projectile, bool mainHand)
        {
            var weapon = mainHand ? mainHandWeapon : offhandWeapon;
            if (weapon == null) Debug.Log("No weapon in that hand for the projectile");
            else weapon.projectile = projectile;
        }

        public void EquipNewAbility(SpecialAbility ability)
        {
            equipedAbilities.Add(new EquipedSpecialAbility { ability = ability });
            UIManager.ShowWorn(equipedClothes, equipedAbilities);
        }

        /// <summary>Colours one sub-mesh of a worn item; an index past its sub-meshes throws.</summary>
        public void ColorProp(EquipedItemWrapper item, int subMeshIndex, ColorPaletteData color)
        {
            item.colors[subMeshIndex] = color;
        }
    }

    public class UnitEditorUIManager : MonoBehaviour
    {
        public string page = "UNIT", shown = "", opened = "";
        public List<string> baseButtons = new List<string>();

        public void NavigateToPage(string pageName) { page = pageName; }

        public void ShowClothesByType(string type)
        {
            ShowItems(type, LandfallUnitDatabase.GetDatabase().CharacterPropList.Where(p => p.GetComponent<PropItem>().clothingType == type));
        }

        public void ShowSpecialAbilities() { ShowItems("Special Abilities", LandfallUnitDatabase.GetDatabase().CombatMoveList); }

        public void ShowWeapons() { ShowItems("Weapons", LandfallUnitDatabase.GetDatabase().WeaponList); }

        /// <summary>Lists the items as cells a person clicks to wear them.</summary>
        void ShowItems(string title, IEnumerable<GameObject> items)
        {
            shown = title;
            Transform list = transform.Find("ItemList");
            foreach (Transform cell in list) Destroy(cell.gameObject);
            foreach (GameObject item in items)
            {
                var cell = new GameObject(item.GetComponent<CharacterItem>().Entity.Name);
                cell.transform.SetParent(list);
                cell.AddComponent<UnitEditorClothingCell>().item = item.GetComponent<CharacterItem>();
            }
        }

        public void InitlizeUnitBaseButtons(UnitEditorManager.UnitBaseWrapper[] bases)
        {
            baseButtons = bases.Select(b => b.ToString()).ToList();
        }

        public void RemoveAllAbilityUI()
        {
            Transform moves = transform.Find("Combat Moves");
            for (int i = moves.childCount - 1; i >= 4; i--) Destroy(moves.GetChild(i).gameObject);
        }

        /// <summary>One cell a worn item under Clothes (after 3 headers), one a worn ability under Combat Moves (after 4).</summary>
        internal void ShowWorn(List<UnitEditorManager.EquipedClothingWrapper> clothes, List<UnitEditorManager.EquipedSpecialAbility> abilities)
        {
            Transform list = transform.Find("ClothesAndPropsTab/Content/Clothes");
            for (int i = list.childCount - 1; i >= 3; i--) Destroy(list.GetChild(i).gameObject);
            foreach (var worn in clothes)
            {
                var cell = new GameObject("Worn " + worn.prop.Entity.Name);
                cell.transform.SetParent(list);
                cell.AddComponent<UnitEditorEquipedClothingCell>().worn = worn;
            }
            RemoveAllAbilityUI();
            foreach (var worn in abilities)
            {
                var cell = new GameObject("Ability " + worn.ability.Entity.Name);
                cell.transform.SetParent(transform.Find("Combat Moves"));
                cell.AddComponent<UnitEditorEquipedAbilityCell>().worn = worn;
            }
        }
    }

    public class UnitEditorClothingTypeButton : MonoBehaviour, IPointerClickHandler
    {
        public new LocalizeText name;
        public string clothingType;

        void OnButtonPressed()
        {
            if (clothingType == "Weapons") FindObjectOfType<UnitEditorUIManager>().ShowWeapons();
            else FindObjectOfType<UnitEditorUIManager>().ShowClothesByType(clothingType);
        }

        public void OnPointerClick(PointerEventData eventData) { OnButtonPressed(); }
    }

    /// <summary>A cell of the item list: a click wears its item.</summary>
    public class UnitEditorClothingCell : MonoBehaviour, IPointerClickHandler
    {
        public CharacterItem item;

        public void SelectClothingItem()
        {
            var manager = FindObjectOfType<UnitEditorManager>();
            if (item is SpecialAbility ability) manager.EquipNewAbility(ability);
            else if (item is WeaponItem) manager.SpawnWeapon(item, true);
            else manager.EquipNewProp(item);
        }

        public void OnPointerClick(PointerEventData eventData) { SelectClothingItem(); }
    }

    /// <summary>A worn item's cell: a click removes the item; the game opens it to customise it.</summary>
    public class UnitEditorEquipedClothingCell : MonoBehaviour, IPointerClickHandler
    {
        public UnitEditorManager.EquipedClothingWrapper worn;

        void CustomizeItem()
        {
            var ui = FindObjectOfType<UnitEditorUIManager>();
            ui.NavigateToPage("CUSTOMIZE");
            ui.opened = worn.prop.Entity.Name;
        }

        public void OnPointerClick(PointerEventData eventData) { FindObjectOfType<UnitEditorManager>().RemoveProp(worn); }
    }

    public class UnitEditorEquipedAbilityCell : MonoBehaviour
    {
        public UnitEditorManager.EquipedSpecialAbility worn;

        void ShowAbility()
        {
            var ui = FindObjectOfType<UnitEditorUIManager>();
            ui.NavigateToPage("ABILITY");
            ui.opened = worn.ability.Entity.Name;
        }
    }
}

namespace Landfall.TABS.GameState
{
    public class GameStateManager
    {
        public string state = "Editor";
        public void EnterBattleState() { state = "Battle"; }
    }
}

public class UnitEditorSpawnTestEnemies : MonoBehaviour
{
    public Landfall.TABS.UnitBlueprint[] units;
}

public class CameraMovementCollision : MonoBehaviour { }
