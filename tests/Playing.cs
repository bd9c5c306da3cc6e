using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example afresh at MainMenu and plays it by its command lines.</summary>
public abstract class Playing
{
    readonly StringWriter output = new StringWriter();

    protected Playing()
    {
        Console.SetOut(output);
        Program.Start();
    }

    protected string Output => output.ToString();

    protected static void Play(params string[] lines)
    {
        foreach (string line in lines) Program.Command(line);
    }

    protected static float X(string name) => GameObject.Find(name).transform.position.x;
}
