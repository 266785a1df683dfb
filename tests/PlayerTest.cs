using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A test whose game must log no error or exception (the engine logs what a message throws).
/// </summary>
public abstract class PlayerTest : EngineTest
{
    protected readonly List<string> errors = new List<string>();

    protected PlayerTest()
    {
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception) errors.Add(message + "\n" + stack);
        };
    }

    public override void Dispose()
    {
        base.Dispose();
        Assert.Empty(errors);
    }
}
