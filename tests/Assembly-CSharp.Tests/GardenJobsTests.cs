/*
 * Drives the flower garden, the butterfly emitter and the texture cache through whole frames: each
 * test builds its objects in a fresh scene, feeds frames and touches aimed at world points, and
 * checks what the components made of them. J12 follows flowers from a touch to their fade-in, to
 * the removal of the oldest one and to the sway that the microphone speeds up. J13 and J14 share
 * the Butterflies setup, where the emitter has no timed emission. J32 checks that a loaded texture
 * is reused and that each failed load is logged again.
 */
using System.Collections.Generic;
using System.IO;
using Lien.G;
using UnityEngine;
using Xunit;

/// <summary>The flower garden, its butterflies, and the texture cache.</summary>
public class GardenJobsTests : SceneTest
{
    /// <summary>
    /// Lists the garden's direct children in child order; the tests take index 0 as the oldest
    /// flower, so a removed flower shifts the later ones down.
    /// </summary>
    static List<Transform> Flowers(GameObject garden)
    {
        List<Transform> flowers = new List<Transform>();
        for (int i = 0; i < garden.transform.childCount; i++) flowers.Add(garden.transform.GetChild(i));
        return flowers;
    }

    [Fact]
    public void J12_FlowerGarden()
    {
        // The microphone starts off and hears a steady 0.25 signal, so the sway check at the end
        // compares the same scene before and after it is switched on.
        H_MicrophoneInput microphone = MicrophoneObject(false);
        Microphone.Hear(t => 0.25f);
        GameObject garden = new GameObject("Garden");
        garden.transform.position = new Vector3(0, 0, 40);
        G_GeometrieGenerator generator = garden.AddComponent<G_GeometrieGenerator>();
        // A 30 by 30 quad centred on the garden at z 40 spans x and y from -15 to 15, so the touch
        // at x 20 below misses it.
        generator.QuadCollision = Quad("QuadCollision", garden.transform.position, 30, 30);
        // The first frame already grows one flower without any touch.
        Host.Frame(0.05f);
        Assert.Single(Flowers(garden));
        Host.Frame(0.05f, TouchAt(new Vector3(20, 0, 40)));
        Assert.Single(Flowers(garden));

        // This touch lands inside the quad; the new flower sits at local (2, -10, 0.2), so world y
        // 10 becomes local y -10.
        Host.Frame(0.05f, TouchAt(new Vector3(2, 10, 40)));
        Transform flower = Flowers(garden)[1];
        Near(new Vector3(2, -10, 0.2f), flower.localPosition);
        Transform part = flower;
        // Four nested parts under a flower at this height each have their renderer shown, and they
        // lead down to the Fleur part, which holds three nested Niveau levels of 3 to 8 children
        // each.
        for (int i = 0; i < 4; i++)
        {
            part = part.GetChild(0);
            Assert.True(part.GetComponent<Renderer>().enabled);
        }
        part = part.GetChild(0);
        Assert.Equal("Fleur", part.name);
        for (int i = 0; i < 3; i++)
        {
            part = part.Find("Niveau");
            Assert.InRange(part.childCount, 3, 8);
        }
        Material stem = flower.GetChild(0).GetComponent<Renderer>().material;
        // One 0.05 s frame only starts the stem's fade-in, leaving its alpha between 0.01 and 0.5;
        // after 1.5 s more it is fully opaque and the fade-in component has turned itself off.
        Host.Frame(0.05f);
        Assert.InRange(stem.color.a, 0.01f, 0.5f);
        Run(1.5f);
        Assert.True(stem.color.a >= 1f);
        Assert.False(flower.GetComponent<G_FlowerFadeIn>().enabled);

        // A touch low on the quad at y -12 gives a flower whose first and third parts are hidden
        // while the fourth is shown, unlike the flower at y 10 above.
        Host.Frame(0.05f, TouchAt(new Vector3(0, -12, 40)));
        Transform low = Flowers(garden)[2];
        Assert.False(low.GetChild(0).GetComponent<Renderer>().enabled);
        Assert.False(low.GetChild(0).GetChild(0).GetChild(0).GetComponent<Renderer>().enabled);
        Assert.True(low.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Renderer>().enabled);

        // The fourth flower makes the oldest one fade out; within 1 s it is destroyed, the
        // destroyed transform compares equal to null, and three flowers remain.
        Transform oldest = Flowers(garden)[0];
        Host.Frame(0.05f, TouchAt(new Vector3(-5, 0, 40)));
        Assert.NotNull(oldest.GetComponent<G_FlowerFadeOut>());
        Run(1f);
        Assert.True(oldest == null);
        Assert.Equal(3, Flowers(garden).Count);

        // With the microphone off, the sway phase moves 0.075 in 0.5 s; switched on, the 0.25
        // signal makes it move more than 1 in the same time and tilts the flower about z.
        G_GeometrieElement sway = flower.GetComponent<G_GeometrieElement>();
        float calm = Advance(sway);
        Assert.Equal(0.075f, calm, 3);
        microphone.MainOptions.MicrophoneActivated = true;
        Assert.True(Advance(sway) > 1f);
        Assert.NotEqual(0f, flower.localRotation.z);
    }

    /// <summary>
    /// Returns how far the sway phase temps moved over 0.5 s, wrapped into 0 to 2π so a wrap past
    /// 2π still counts forward: from 6.2 to 0.1 gives (0.1 - 6.2 + 6.283) % 6.283 = 0.183. A move
    /// of 2π or more in 0.5 s would wrap to a smaller value.
    /// </summary>
    static float Advance(G_GeometrieElement sway)
    {
        float before = sway.temps;
        Run(0.5f);
        return (sway.temps - before + 2f * Mathf.PI) % (2f * Mathf.PI);
    }

    /// <summary>QuadCollision and the butterfly emitter, as the garden holds them.</summary>
    static ParticleSystem Butterflies()
    {
        GameObject quad = Quad("QuadCollision", new Vector3(0, 0, 20), 10, 10);
        ParticleSystem system = Add<ParticleSystem>("Papillons");
        system.transform.position = new Vector3(0, 0, 20);
        ParticleSystem.EmissionModule emission = system.emission;
        // Rate 0 stops emission over time, so the particle counts below depend on the touches.
        emission.rate = 0;
        // Red at size 2 lets J13 see that an emitted particle keeps the emitter's start colour and
        // size.
        system.startColor = new Color(1, 0, 0, 1);
        system.startSize = 2;
        system.gameObject.AddComponent<G_PapillonGenerator>().QuadCollision = quad;
        return system;
    }

    [Fact]
    public void J13_ButterfliesOnTouch()
    {
        ParticleSystem system = Butterflies();
        // A first frame without a touch, then one touch at (1, 2, 20) on the quad.
        Host.Frame(0.05f);
        Host.Frame(0.05f, TouchAt(new Vector3(1, 2, 20)));
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[20];
        Assert.Equal(1, system.GetParticles(particles));
        ParticleSystem.Particle p = particles[0];
        // Taking one 0.05 s step of velocity off the position gives (1, 2, 0), the touch point
        // less the emitter's position at z 20; the lifetime range 3.95 to 5.95 allows 4 to 6 s
        // less that frame.
        Near(new Vector3(1, 2, 0), p.position - p.velocity * 0.05f);
        Assert.Equal(new Color32(255, 0, 0, 255), p.color);
        Assert.Equal(2f, p.size);
        Assert.InRange(p.remainingLifetime, 3.95f, 5.95f);
        Assert.InRange(p.velocity.z, 1f, 3f);

        // Twelve touches, each followed by a quiet frame, still leave ten particles.
        for (int i = 0; i < 12; i++)
        {
            Host.Frame(0.05f, TouchAt(new Vector3(0, 0, 20)));
            Host.Frame(0.05f);
        }
        Assert.Equal(10, system.particleCount);
    }

    [Fact]
    public void J14_ButterfliesChangeOnBlow()
    {
        // The microphone starts off, so the first half second shows the colour changer leaving
        // colours alone; once it is switched on with the steady 0.25 signal, at least one of the
        // ten must change, and each changed one is opaque and about twice as fast or more.
        H_MicrophoneInput microphone = MicrophoneObject(false);
        Microphone.Hear(t => 0.25f);
        ParticleSystem system = Butterflies();
        system.gameObject.AddComponent<G_PapillonColorChanger>();
        for (int i = 0; i < 10; i++)
        {
            Host.Frame(0.05f, TouchAt(new Vector3(0, 0, 20)));
            Host.Frame(0.05f);
        }
        // Arrays of ten match the ten touches above, the same count J13 ends with.
        ParticleSystem.Particle[] before = new ParticleSystem.Particle[10];
        system.GetParticles(before);
        Run(0.5f);
        ParticleSystem.Particle[] after = new ParticleSystem.Particle[10];
        system.GetParticles(after);
        for (int i = 0; i < 10; i++) Assert.Equal(before[i].color, after[i].color);

        microphone.MainOptions.MicrophoneActivated = true;
        Run(1f);
        system.GetParticles(after);
        int changed = 0;
        for (int i = 0; i < 10; i++)
        {
            if (after[i].color.Equals(before[i].color)) continue;
            changed++;
            Assert.Equal(255, after[i].color.a);
            Assert.True(after[i].velocity.magnitude > before[i].velocity.magnitude * 1.99f);
        }
        Assert.True(changed > 0);
    }

    [Fact]
    public void J32_TextureCache()
    {
        TextureManager textures = Add<TextureManager>("Textures");
        // One frame runs the manager's first update before getTexture is called.
        Host.Frame(0.02f);
        // A texture under Resources is found, and the second call gives the same object back.
        Texture petals = textures.getTexture("G_GeometrieGen/PetaleTexture");
        Assert.NotNull(petals);
        Assert.Same(petals, textures.getTexture("G_GeometrieGen/PetaleTexture"));

        // Console output is captured to count the error messages and is put back in finally, so a
        // failed assert does not leave other tests writing into this log.
        StringWriter log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try
        {
            Assert.Null(textures.getTexture("Missing/Texture"));
            Assert.Null(textures.getTexture("Missing/Texture"));
        }
        finally
        {
            System.Console.SetOut(console);
        }
        // Splitting on the message gives one more piece than it has matches, so two means the miss
        // was not cached and both calls reported it.
        Assert.Equal(2, log.ToString().Split("cannot load Texture 'Missing/Texture'").Length - 1);
    }
}
