// The example: NeuralNetworkPhysics (the water asset's trained buoyancy) on a box hull, trained once, then dropped into the
// stand-in sea on the player loop, first with the component off and then with it on.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using BelroRa.Water;
using BelroRa.Water.Extensions;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var water = new GameObject("Water").AddComponent<Water>();

        // A 2 x 1 x 4 m box of 4000 kg, half the water it can displace: it floats with its centre near the sea's height.
        // Put together inactive, so that the component wakes with its inspector fields set, as when a scene loads.
        var hull = new GameObject("Hull");
        hull.SetActive(false);
        var body = hull.AddComponent<Rigidbody>();
        body.mass = 4000f;
        body.useGravity = true;
        hull.AddComponent<MeshCollider>().sharedMesh = Box(new Vector3(2f, 1f, 4f));
        hull.AddComponent<Propeller>();
        var physics = hull.AddComponent<NeuralNetworkPhysics>();
        // Off for the first drop; its Start, which lays out the voxels, comes when it is turned on, after the training.
        physics.enabled = false;
        // What the inspector holds: the sea, the network asset, and bounce suppression 1, which puts the buoyancy and the drag
        // through the centre of mass, so the box stays level.
        Set(physics, "water", water);
        Set(physics, "neuralNetwork", ScriptableObject.CreateInstance<NeuralNetwork>());
        Set(physics, "bounceSuppression", 1f);
        hull.SetActive(true);

        // The editor step: a learning rate of 0 measures the fresh network, then the same network is trained.
        Train(() => physics.TrainNeuralNetwork(20, 0f, 0f));
        Console.WriteLine("untrained RMS error: " + physics.NeuralNetwork.TrainedRMSError.ToString("0.0000"));
        Train(() => physics.TrainNeuralNetwork(300, resetNetwork: false));
        Console.WriteLine("trained RMS error:   " + physics.NeuralNetwork.TrainedRMSError.ToString("0.0000"));

        Console.WriteLine("component off:");
        Drop(body, 3f);
        Console.WriteLine("component on:");
        physics.enabled = true;
        Drop(body, 20f);
    }

    /// <summary>Puts the hull level and at rest 1 m above the sea and runs the player loop for the given game time.</summary>
    static void Drop(Rigidbody body, float seconds)
    {
        body.transform.position = new Vector3(0f, 1f, 0f);
        body.transform.rotation = Quaternion.identity;
        body.velocity = body.angularVelocity = Vector3.zero;
        for (float end = Time.time + seconds; Time.time < end - 1e-3f;)
        {
            for (int i = 0; i < 30; i++) EngineLoop.Step();
            Console.WriteLine($"  t={Time.time,5:0.0}s  height={body.position.y,7:0.000} m  vertical speed={body.velocity.y,7:0.000} m/s");
        }
    }

    /// <summary>Runs a training without the trainer's long report.</summary>
    static void Train(Action train)
    {
        var log = Console.Out;
        Console.SetOut(TextWriter.Null);
        try { train(); }
        finally { Console.SetOut(log); }
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>A closed box mesh centred on the origin, its triangles wound outwards.</summary>
    static Mesh Box(Vector3 size)
    {
        var v = new Vector3[8];
        for (int i = 0; i < 8; i++)
            v[i] = Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
        return new Mesh
        {
            vertices = v,
            triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 },
        };
    }
}

/// <summary>Pushes the hull forward at 2 m/s². At rest, the network's small dependence on the sign of the vertical speed keeps
/// a body bobbing in the calm sea; under way, the component's drag damps the bobbing.</summary>
public class Propeller : MonoBehaviour
{
    void FixedUpdate() => GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 2f, ForceMode.Acceleration);
}
