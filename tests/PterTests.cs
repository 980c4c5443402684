// The pterodactyl level "4", flown through the host as a player would.
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PterTests
{
    private static PterController Fly(out Session session)
    {
        // Level "4" starts, and the network is then reported as unreachable before the first frame
        // runs.
        session = TestHost.Start("4");
        Application.internetReachability = NetworkReachability.NotReachable;
        session.Wait(0.1f);
        return Object.FindObjectOfType<PterController>();
    }

    private static float Signed(float angle)
    {
        // Turns an angle from 0–360 into −180–180; for example, 350 becomes −10.
        return angle > 180f ? angle - 360f : angle;
    }

    [Fact]
    public void SteeringMovesTiltsAndFlips()
    {
        Session s;
        PterController pter = Fly(out s);
        Animation anim = pter.transform.Find("Model").GetComponent<Animation>();

        // Holding the stick half right for 0.5 s moves the pterodactyl toward negative x and z,
        // pitches it below −5 degrees and turns it past 95 degrees, without a flip.
        s.Stick(0.5f, 0f);
        s.Wait(0.5f);
        Assert.True(pter.transform.position.x < -1.5f);
        Assert.True(pter.transform.position.z < -4f);
        Assert.True(Signed(pter.transform.eulerAngles.x) < -5f);
        Assert.True(pter.transform.eulerAngles.y > 95f);
        Assert.False(pter.Flip);

        float x = pter.transform.position.x;
        // Reversing the stick starts the flip within 0.06 s. By 0.5 s later the flip is over, the
        // pterodactyl has moved more than 1.5 toward positive x and its pitch is positive.
        s.Stick(-0.5f, 0f);
        s.Wait(0.06f);
        Assert.True(pter.Flip);
        Assert.True(anim.IsPlaying("Flip"));
        s.Wait(0.5f);
        Assert.False(pter.Flip);
        Assert.True(pter.transform.position.x > x + 1.5f);
        Assert.True(Signed(pter.transform.eulerAngles.x) > 0f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoystickRules()
    {
        Session s;
        PterController pter = Fly(out s);
        Rigidbody body = pter.GetComponent<Rigidbody>();

        // Inside the 0.2 dead zone the pterodactyl flies 1.15 times faster; outside, at base speed.
        s.Stick(0.15f, 0f);
        s.Wait(0.1f);
        // −8.5 × 1.15 = −9.775.
        Assert.Equal(-8.5f * 1.15f, body.velocity.z, 3);
        s.Stick(0.3f, 0f);
        s.Wait(0.1f);
        Assert.Equal(-8.5f, body.velocity.z, 3);

        // Pulling back slows it; pushing forward keeps the last SlowDwn; neutral clears it.
        s.Stick(0.5f, -0.5f);
        s.Wait(0.1f);
        // −8.5 × 0.875 = −7.4375.
        Assert.Equal(-8.5f * 0.875f, body.velocity.z, 3);
        s.Stick(0.5f, 0.5f);
        s.Wait(0.1f);
        Assert.Equal(-8.5f * 0.875f, body.velocity.z, 3);
        s.Stick(0.5f, 0f);
        s.Wait(0.1f);
        Assert.Equal(-8.5f, body.velocity.z, 3);

        // An arrow key comes before the stick, scaled by 1.44.
        Input.SetKey(KeyCode.LeftArrow, true);
        s.Wait(0.1f);
        Input.SetKey(KeyCode.LeftArrow, false);
        // With the left arrow held, the x velocity is 1.44 × 8.5 = 12.24. After release, the
        // stick's 0.5 takes over and gives −4.25.
        Assert.Equal(1.44f * 8.5f, body.velocity.x, 3);
        s.Wait(0.1f);
        Assert.Equal(-0.5f * 8.5f, body.velocity.x, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DiveCostsThirtyEnergyAndNeedsMore()
    {
        Session s;
        PterController pter = Fly(out s);

        Vector3 size = GameObject.Find("BtnDive").transform.localScale;
        Assert.True(s.Down("BtnDive"));
        Assert.True(pter.action);
        // A dive starting from 100 energy leaves 70 plus a little regeneration. The button grows
        // while held and returns to its size on release.
        Assert.InRange(pter.Energy, 70f, 70.5f);
        Assert.True(GameObject.Find("BtnDive").transform.localScale.x > size.x);
        s.Up("BtnDive");
        Assert.Equal(size.x, GameObject.Find("BtnDive").transform.localScale.x, 3);
        s.Wait(1.5f);
        // The dive reaches a height of 12 to 13 at 1.5 s. By 2.5 s it is over and the pterodactyl
        // is back above 23.
        Assert.InRange(pter.transform.position.y, 12f, 13f);
        s.Wait(1f);
        Assert.False(pter.action);
        Assert.True(pter.transform.position.y > 23f);

        // Exactly 30 energy is not enough to dive and the energy keeps refilling. With 30.1 the
        // dive starts and leaves 0.1 to 0.5.
        pter.Energy = 30f;
        s.Key("Jump", 0.02f);
        Assert.False(pter.action);
        Assert.True(pter.Energy > 30f);

        pter.Energy = 30.1f;
        s.Key("Jump", 0.02f);
        Assert.True(pter.action);
        Assert.InRange(pter.Energy, 0.1f, 0.5f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CoinTreeBirdAndFinishPassTheLevel()
    {
        Session s;
        PterController pter = Fly(out s);
        Transform coin = GameObject.Find("Coin").transform;
        AudioSource hud = Object.FindObjectOfType<Interface>().GetComponent<AudioSource>();
        ParticleSystem feathers = pter.Feathers;

        s.Wait(0.4f);
        Assert.True(coin.eulerAngles.y > 10f);
        // The coin's yaw must stay within 5 degrees of Monet.angle taken modulo 360.
        Assert.True(Mathf.Abs(Signed((coin.eulerAngles.y - Monet.angle % 360f + 360f) % 360f)) < 5f);

        s.Wait(1f);
        Assert.Equal(3, PterController.Ratio);
        // The coin is worth Ratio 3 times 3, so 9 points. It disappears, plays one HUD sound and
        // leaves the HP at 100.
        Assert.Equal(3 * PterController.Ratio, AllValues.CurrentScore);
        Assert.True(GameObject.Find("Coin") == null);
        Assert.Equal(1, hud.playCount);
        Assert.Equal(100f, pter.DinoHP);

        s.Wait(1.5f);
        float afterTree = pter.DinoHP;
        // The tree takes the HP down to 60–80 without feathers. The bird then takes 7–20 more and
        // throws at least 10 feathers.
        Assert.InRange(afterTree, 60f, 80f);
        Assert.Equal(0, feathers.particleCount);

        s.Wait(1.5f);
        Assert.InRange(afterTree - pter.DinoHP, 7f, 20f);
        Assert.True(feathers.particleCount >= 10);

        s.Wait(2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        int[] unlocked = PlayerPrefsX.GetIntArray("LvlUnlocked");
        // Finishing level 4 opens slot 4 but not slot 5. It keeps a 30-entry star array and saves
        // the 9 points as TotalScore.
        Assert.Equal(0, unlocked[4]);
        Assert.Equal(1, unlocked[5]);
        Assert.Equal(30, PlayerPrefsX.GetIntArray("LvlStars").Length);
        Assert.Equal(9, PlayerPrefs.GetInt("TotalScore"));
        Assert.False(AllValues.GoToUpgrade);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeathFinishesTheLevelAsLost()
    {
        Session s;
        PterController pter = Fly(out s);
        GameObject model = pter.transform.Find("Model").gameObject;
        ParticleSystem deadFX = (ParticleSystem)Build.Get(pter, "DeadFX");
        // At 10 HP the level's obstacles kill the pterodactyl by 2.6 s, and its body turns
        // kinematic.
        pter.DinoHP = 10f;

        s.Wait(2.6f);
        Assert.True(pter.Dead);
        Assert.True(pter.GetComponent<Rigidbody>().isKinematic);
        s.Wait(1f);
        Assert.False(model.activeSelf);
        Assert.Equal(16, deadFX.particleCount);
        s.Wait(0.5f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // After death the menu opens on the customize page, and slot 4 stays locked.
        Assert.True((bool)Build.Get(UnityEngine.Object.FindObjectOfType<MainMenu>(), "CustomizeMenu"));
        Assert.NotEqual(0, PlayerPrefsX.GetIntArray("LvlUnlocked")[4]);
        Assert.Empty(Engine.Errors);
    }
}
