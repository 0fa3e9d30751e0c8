using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the menu scene, runs a frame, presses start, and builds the game scene that
/// opens. Then each input line "H V N [i]" holds the axes for N frames, pressing I on the first,
/// and is answered by one status line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Scene2.Build();
        BotaoIniciar menu = new GameObject("Menu").AddComponent<BotaoIniciar>();
        Engine.Step();
        menu.load();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 3)
            {
                continue;
            }
            for (int frame = 0; frame < int.Parse(words[2]); frame++)
            {
                Input.SetAxis("Horizontal", float.Parse(words[0], CultureInfo.InvariantCulture));
                Input.SetAxis("Vertical", float.Parse(words[1], CultureInfo.InvariantCulture));
                if (frame == 0 && words.Length > 3 && words[3] == "i")
                {
                    Input.PressKey(KeyCode.I);
                }
                Engine.Step();
            }
            Console.WriteLine(Scene2.Status());
        }
    }
}
