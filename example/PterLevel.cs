// The host's pterodactyl levels: the pterodactyl flies towards -z over a coin, a tree and a bird's
// path to the "Finish" trigger; the HUD holds the sliders, the joystick and the dive button.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds one pterodactyl level. Everything sits on the line y = 24.5, and along -z the
    /// pterodactyl meets the coin at -10, the tree at -25, the birds at -40 and the finish at -60.
    /// </summary>
    public static class PterLevel
    {
        public static void Build(int level)
        {
            // Creates the Values object with AllValues before anything else, as the menu scenes
            // do.
            MenuScene.Values();

            // DinoLevel.Hud creates the HUD object that holds the overlay, score text, joystick
            // and dive button.
            GameObject hud = DinoLevel.Hud("HUD");
            Host.Build.Obj("Overlay", hud.transform).AddComponent<Image>();
            Host.Build.Text("ScoreText", hud.transform, "0");
            GameObject joystick = Host.Build.Obj("CNJoystick", hud.transform);
            Host.Build.Obj("Stick", joystick.transform);

            GameObject pter = Host.Build.Obj("Pterodactyl", null, new Vector3(0f, 24.5f, 0f));
            pter.tag = "Player";
            pter.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Host.Build.Box(pter, new Vector3(2f, 1f, 2f));
            Host.Build.Body(pter);
            GameObject model = Host.Build.Obj("Model", pter.transform);
            Host.Build.Anim(model, "Fly", "Fly2", "Flip", "Dive:2.26", "Hit:0.2", "Death:0.9");
            // Both trails start disabled, one on each side at z +1 and -1.
            Host.Build.Obj("TrailL", pter.transform, new Vector3(0f, 0f, 1f)).AddComponent<TrailRenderer>().enabled = false;
            Host.Build.Obj("TrailR", pter.transform, new Vector3(0f, 0f, -1f)).AddComponent<TrailRenderer>().enabled = false;
            // The camera is a child of the pterodactyl, so it moves with it.
            GameObject camera = Host.Build.Obj("Camera", pter.transform);
            camera.tag = "MainCamera";
            PterController controller = pter.AddComponent<PterController>();
            Host.Build.Set(controller, "GeneralModel", model.transform);
            Host.Build.Set(controller, "MoveOBJ", pter.transform);
            Host.Build.Set(controller, "DeadFX", Host.Build.Particles("DeadFX", pter.transform));
            Host.Build.Set(controller, "TreeFX", Host.Build.Particles("TreeFX", pter.transform));
            Host.Build.Set(controller, "CollectFX", Host.Build.Particles("CollectFX", null));
            Host.Build.Set(controller, "MainCamera", camera.AddComponent<Camera>());
            controller.Feathers = Host.Build.Particles("Feathers", pter.transform);
            // Pressing and releasing BtnDive call btn1D and btn1U.
            HeldButton dive = Host.Build.Held("BtnDive", hud.transform, controller.btn1D, controller.btn1U);
            Host.Build.Set(controller, "BtnDive", dive.gameObject);

            GameObject coin = Host.Build.Obj("Coin", null, new Vector3(0f, 24.5f, -10f));
            coin.tag = "Monet";
            Host.Build.Box(coin, new Vector3(1.5f, 1.5f, 0.5f), true);
            coin.AddComponent<Monet>();

            GameObject tree = Host.Build.Obj("Tree", null, new Vector3(0f, 15f, -25f));
            tree.tag = "HitTree";
            // The tree box is 30 high and centred at y 15, so it spans y 0 to 30 and covers the
            // flight height of 24.5.
            Host.Build.Box(tree, new Vector3(2f, 30f, 2f), true);

            // The bird flock's particles cross the flight path from the side.
            ParticleSystem bird = Host.Build.Particles("Birds", null);
            bird.transform.position = new Vector3(15f, 24.5f, -40f);
            // Turned -90 degrees about y and placed at x 15, the flock emits 5 particles per
            // second across the flight path.
            bird.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            ParticleSystem.EmissionModule emission = bird.emission;
            emission.rateOverTime = 5f;
            bird.Play();
            // PterCollision on the birds object carries a damage value of 10.
            bird.gameObject.AddComponent<PterCollision>().damage = 10f;

            // The finish box is 60 by 60 across and 2 deep, centred on the flight line at z -60.
            Host.Build.Box(Host.Build.Obj("Finish", null, new Vector3(0f, 24.5f, -60f)), new Vector3(60f, 60f, 2f), true);
        }
    }
}
