/*
 * Hotkeys toggle birds and sharks by deactivating scene objects whose names contain lowercase key
 * words, and reactivating them later. OnUpdate polls F4, F5 and F8 each frame through Pressed,
 * which turns a held key into one press. Hide records each object it deactivates in a per-kind
 * list, and Restore reactivates only the objects in that list. While a kind is toggled off, a
 * one-second timer calls Hide again so newly spawned matches are caught. F8 logs the matches and
 * up to 80 root objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MelonLoader;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: MelonInfo(typeof(RemoveSharksAndBirds.MelonEntry), "Remove Sharks & Birds", "1.0.0", "FensaTix")]

namespace RemoveSharksAndBirds
{
    public class MelonEntry : MelonMod
    {
        private const int VK_F4 = 0x73;
        private const int VK_F5 = 0x74;
        private const int VK_F8 = 0x77;

        /// <summary>
        /// Entries must be lowercase, because Matches lowercases the name and compares with a
        /// case-sensitive Contains.
        /// </summary>
        private static readonly string[] BirdKeys = { "bird", "seagull", "pigeon" };
        private static readonly string[] SharkKeys = { "shark" };

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        private bool birdsOn = true;
        private bool sharksOn = true;
        /// <summary>
        /// Each key keeps its own last state, so presses of one key do not mask another.
        /// </summary>
        private bool f4Down, f5Down, f8Down;

        /// <summary>
        /// Holds only what the mod deactivated, so restoring never activates objects that the game
        /// disabled itself.
        /// </summary>
        private readonly List<GameObject> hiddenBirds = new List<GameObject>();
        private readonly List<GameObject> hiddenSharks = new List<GameObject>();

        private float timer;

        public override void OnInitializeMelon()
        {
            LoggerInstance.Msg("Remove Sharks & Birds - Made by FensaTix");
            LoggerInstance.Msg("Not made by Claude");
            LoggerInstance.Msg("F4 = birds on/off, F5 = sharks on/off, F8 = list matching objects");
        }

        private static bool Pressed(int vk, ref bool wasDown)
        {
            // The high bit of the result is set while the key is physically down.
            bool now = (GetAsyncKeyState(vk) & 0x8000) != 0;
            // A press fires only on the up-to-down change, so holding F4 for many frames toggles
            // once.
            bool trigger = now && !wasDown;
            wasDown = now;
            return trigger;
        }

        public override void OnUpdate()
        {
            try
            {
                if (Pressed(VK_F4, ref f4Down))
                {
                    birdsOn = !birdsOn;
                    LoggerInstance.Msg("Birds: " + (birdsOn ? "ON" : "OFF"));
                    if (birdsOn) Restore(hiddenBirds); else Hide(BirdKeys, hiddenBirds);
                }
                if (Pressed(VK_F5, ref f5Down))
                {
                    sharksOn = !sharksOn;
                    LoggerInstance.Msg("Sharks: " + (sharksOn ? "ON" : "OFF"));
                    if (sharksOn) Restore(hiddenSharks); else Hide(SharkKeys, hiddenSharks);
                }
                if (Pressed(VK_F8, ref f8Down)) Dump();

                // Unscaled time keeps the re-hide running when the time scale is zero.
                timer += Time.unscaledDeltaTime;
                if (timer >= 1f)
                {
                    timer = 0f;
                    // A repeated Hide does not add duplicates, because objects it already
                    // deactivated fail the activeInHierarchy check.
                    if (!birdsOn) Hide(BirdKeys, hiddenBirds);
                    if (!sharksOn) Hide(SharkKeys, hiddenSharks);
                }
            }
            catch (Exception e)
            {
                // On an exception the rest of this frame's work is skipped, and the next frame
                // tries again.
                LoggerInstance.Error("Update error: " + e.Message);
            }
        }

        private static bool Matches(string name, string[] keys)
        {
            string n = name.ToLowerInvariant();
            for (int i = 0; i < keys.Length; i++)
                if (n.Contains(keys[i])) return true;
            return false;
        }

        private static bool AncestorMatches(Transform t, string[] keys)
        {
            Transform p = t.parent;
            while (p != null)
            {
                if (Matches(p.name, keys)) return true;
                p = p.parent;
            }
            return false;
        }

        private static void Hide(string[] keys, List<GameObject> hidden)
        {
            // Drops entries for objects that have been destroyed since they were hidden.
            hidden.RemoveAll(delegate(GameObject g) { return g == null; });
            foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                // FindObjectsOfTypeAll also returns prefabs and assets, which have no valid scene,
                // so they are skipped.
                if (go == null || !go.scene.IsValid()) continue;
                if (!go.activeInHierarchy) continue;
                if (!Matches(go.name, keys)) continue;
                // Only the topmost match is deactivated, and its children go with it. In
                // "SharkPack" > "shark_01", only SharkPack is hidden and recorded.
                if (AncestorMatches(go.transform, keys)) continue;
                go.SetActive(false);
                hidden.Add(go);
            }
        }

        private static void Restore(List<GameObject> hidden)
        {
            foreach (GameObject go in hidden)
                if (go != null) go.SetActive(true);
            // Emptied so that the next Hide starts a fresh record.
            hidden.Clear();
        }

        private void Dump()
        {
            int found = 0;
            LoggerInstance.Msg("--- F8: objects that match bird/shark names ---");
            foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                if (go == null || !go.scene.IsValid()) continue;
                if (Matches(go.name, BirdKeys) || Matches(go.name, SharkKeys))
                {
                    LoggerInstance.Msg((go.activeInHierarchy ? "[active] " : "[inactive] ") + go.name);
                    found++;
                }
            }
            LoggerInstance.Msg("--- " + found + " match(es). If 0, send me the names from the root list below ---");

            int shown = 0;
            foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                if (go == null || !go.scene.IsValid()) continue;
                // Only objects without a parent are listed, and the loop stops after 80 of them.
                if (go.transform.parent != null) continue;
                LoggerInstance.Msg("root: " + go.name);
                if (++shown >= 80) break;
            }
        }
    }
}
