// Plays the host's part, as MelonLoader and the game would: loads the mod, then for each line of
// standard input holds F4, F5 or F8 for one frame or spawns "Parent/child" objects, and runs one
// second of frames at 60 a second.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using MelonLoader;
using UnityEngine;

internal static class Program
{
    [DllImport("user32.dll")]
    private static extern void SetKeyState(int vKey, int down);

    private static void Main()
    {
        Type type = Assembly.Load("RemoveSharksAndBirds").GetCustomAttribute<MelonInfoAttribute>().SystemType;
        MelonMod mod = (MelonMod)Activator.CreateInstance(type);
        mod.OnInitializeMelon();
        Time.unscaledDeltaTime = 1f / 60f;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            string key = line.ToUpperInvariant();
            int vk = key == "F4" ? 0x73 : key == "F5" ? 0x74 : key == "F8" ? 0x77 : 0;
            if (vk != 0)
            {
                SetKeyState(vk, 1);
            }
            else
            {
                Transform parent = null;
                foreach (string name in line.Split('/'))
                {
                    GameObject go = new GameObject(name);
                    go.transform.parent = parent;
                    parent = go.transform;
                }
            }
            for (int frame = 0; frame < 60; frame++)
            {
                mod.OnUpdate();
                SetKeyState(vk, 0);
            }
        }
    }
}
