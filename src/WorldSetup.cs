/*
 * The main level's world managers as the scene held them: the firewalls with their wall prefab, the god
 * tokens with their appearance curve and token prefab, and the weapon attacks with a model per weapon.
 */
using UnityEngine;

/// <summary>
/// Each Build method makes one manager object, gives it its settings by field name, and returns it
/// to the caller.
/// </summary>
public static class WorldSetup
{
    public static FirewallManager BuildFirewalls()
    {
        FirewallManager _manager = SceneSetup.Make<FirewallManager>("FirewallManager", null);
        // The wall prefab is a root named Firewall with a child Wall that carries a mesh filter
        // and a mesh renderer, the renderer switched off.
        SceneSetup.Set(_manager, "firewallReference", Engine.MakeAsset(() =>
        {
            GameObject _wall = SceneSetup.Make("Firewall", null);
            SceneSetup.Make<MeshFilter>("Wall", _wall.transform).gameObject.AddComponent<MeshRenderer>().enabled = false;
            return _wall;
        }));
        SceneSetup.Set(_manager, "skyboxFlashColor", Color.red);
        return _manager;
    }

    public static GodTokensManager BuildGodTokens()
    {
        GodTokensManager _manager = SceneSetup.Make<GodTokensManager>("GodTokensManager", null);
        SceneSetup.Set(_manager, "tokenReference", SceneSetup.Interactive<GodToken>("GodToken"));
        // Keyframe(time, value) has zero tangents, so Evaluate eases from 0.3 at time 0 through
        // 0.45 at 0.5 to 0.6 at 1, and holds those end values outside that range.
        SceneSetup.Set(_manager, "tokenProbabilityRate", new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(1f, 0.6f)));
        SceneSetup.Set(_manager, "curveSamplesTotal", 10000f);
        SceneSetup.Set(_manager, "samplingFrequencySec", 3f);
        SceneSetup.Set(_manager, "tokenDurationSec", 10f);
        return _manager;
    }

    public static WeaponAttacksManager BuildWeapons()
    {
        WeaponAttacksManager _manager = SceneSetup.Make<WeaponAttacksManager>("WeaponAttacksManager", null);
        // This array lists all four WeaponType members, so each weapon gets one entry; a member
        // added to WeaponType gets none unless it is added here too.
        WeaponType[] _types = { WeaponType.BOMB, WeaponType.PLAGUE, WeaponType.FIRESTORM, WeaponType.ARMAGEDDON };
        WeaponAttacksManager.WeaponToReference[] _references = new WeaponAttacksManager.WeaponToReference[_types.Length];
        for (int i = 0; i < _types.Length; i++)
        {
            // The member's name, such as "BOMB", is both the entry's name and the prefab's name,
            // and the GameObject of that prefab's AudioSource becomes the reference.
            _references[i] = new WeaponAttacksManager.WeaponToReference { weaponName = _types[i].ToString(), weaponType = _types[i], weaponRef = SceneSetup.Prefab<AudioSource>(_types[i].ToString()).gameObject };
        }
        SceneSetup.Set(_manager, "weaponToReference", _references);
        return _manager;
    }
}
