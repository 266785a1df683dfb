using System;
using System.IO;
using UnityEngine;
using Xunit;

// Tests share one engine, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh engine with its own save folder, and sets serialized fields as
/// the inspector would.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(saveFolder);
        EngineHost.Reset();
        EngineHost.PersistentDataPath = saveFolder;
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(saveFolder, true);
    }

    protected static T Set<T>(T target, string field, object value) { return PlayerScene.Set(target, field, value); }
}
