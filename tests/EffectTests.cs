/*
 * Checks the effect scripts in the running game. Each test calls Game.Start, clones effects with
 * Object.Instantiate, advances with Arena.Run, and then checks whether they are playing, whether
 * they are still in the loop's object list, and how they have moved or turned. Clones are found by
 * their name with "(Clone)" added through Game.Objects, which lists inactive objects as well.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The effects that end and the effects that move (the CFX scripts).
public class EffectTests
{
    /// <summary>
    /// Takes the first scene object with that name; indexing the empty array throws if there is
    /// none.
    /// </summary>
    static ParticleSystem Prefab(string name) => Game.Objects(name)[0].GetComponent<ParticleSystem>();

    [Fact]
    public void AFinishedEffectRemovesItselfOrOnlyDeactivatesAndALoopedOneStopsAfterItsDuration()
    {
        Game.Start();
        Object.Instantiate(Prefab("electroBound"), Vector3.zero, Quaternion.identity);
        var kept = Object.Instantiate(Prefab("electroBound"), Vector3.zero, Quaternion.identity);
        kept.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        var push = Object.Instantiate(Prefab("electroPush"), Vector3.zero, Quaternion.identity);
        // After 20 runs the looped push is still playing. After 40 both bound effects still exist,
        // but the push has stopped and its mover is disabled. After 100 the unflagged bound effect
        // and the push are gone, and the flagged one stays, inactive.
        Arena.Run(20);
        Assert.True(push.isPlaying);

        Arena.Run(20);
        Assert.Equal(2, Game.Objects("electroBound(Clone)").Length);
        Assert.False(push.isPlaying);
        Assert.False(push.GetComponent<CFX_Demo_Translate>().enabled);
        Arena.Run(60);
        Assert.Equal(new[] { kept.gameObject }, Game.Objects("electroBound(Clone)"));
        Assert.False(kept.gameObject.activeSelf);
        Assert.Empty(Game.Objects("electroPush(Clone)"));
    }

    [Fact]
    public void TheOrbSpinsBurstsTurnThePushTravelsForwardAndTheMapCameraOrbits()
    {
        Game.Start();
        var orb = Game.Find("Plasmorb");
        var facing = orb.forward;
        Arena.Run(30);
        Assert.InRange(Vector3.Angle(facing, orb.forward), 40f, 50f);

        // Four bursts made in the same run must end up with four different yaw angles.
        var bursts = Enumerable.Range(0, 4).Select(_ => Object.Instantiate(Prefab("goalHit"), Vector3.zero, Quaternion.identity)).ToArray();
        Arena.Run(1);
        Assert.Equal(4, bursts.Select(b => b.transform.eulerAngles.y).Distinct().Count());

        var car = Game.Find("Player+");
        var push = Object.Instantiate(Prefab("electroPush"), Game.Front(car), Quaternion.identity);
        push.transform.parent = car;
        Arena.Run(30);
        Assert.InRange(Vector3.Dot(push.transform.position - Game.Front(car), car.forward), 4f, 6f);

        Game.Tap("c");
        var camM = Game.Find("camM");
        var from = camM.position;
        Arena.Run(60);
        Assert.InRange(Vector3.Angle(new Vector3(from.x, 0f, from.z), new Vector3(camM.position.x, 0f, camM.position.z)), 28f, 32f);
    }

    [Fact]
    public void ElectroSparksDriftBothWays()
    {
        Game.Start();
        var sparks = Enumerable.Range(0, 8).Select(_ => Object.Instantiate(Prefab("electro"), Vector3.zero, Quaternion.identity).transform).ToArray();
        Arena.Run(6);
        Assert.Contains(sparks, s => s.position.z < -0.1f);
        Assert.Contains(sparks, s => s.position.z > 0.1f);
    }
}
