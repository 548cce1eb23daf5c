// Part of the start (Host/): builds "Baikoh Scene" in code - the round's controllers, its timer, the exit window
// (opened by the Escape key), the round's result panel and the Baikoh tutorial (parts 0-3).
using IxnoTec.Baikoh;
using IxnoTec.Tutorial;
using UnityEngine;
using static Host.SceneKit;
using UI = UnityEngine.UI;

namespace Host
{
    public static class BaikohScene
    {
        public static void Build()
        {
            MainCamera();
            var canvas = Add<Canvas>("Canvas", null).transform;
            // Both controllers are singletons kept off the root, so that they end with the scene.
            Add<StateController>(Obj("State Controller", canvas));
            var controller = Add<GameController>(Obj("Game Controller", canvas));
            controller.Field = Obj("Field", canvas, true, false);

            var timer = Obj("Timer", canvas).transform;
            var timerText = Text("Timer Text", timer, "60");
            controller.TimerCounterChangedEvent.AddListener(seconds => timerText.text = seconds.ToString());

            var exit = Obj("Exit Window", canvas);
            Add<ExitConfirmWindow>(exit, w =>
            {
                w.LeaveButton = Button("Leave Baikoh", exit.transform, null, "Выйти");
                w.RevertButton = Button("Back To Baikoh", exit.transform, null, "Остаться");
            });
            controller.ExitWindow = exit;

            var result = Obj("Round Result", canvas);
            Add<EndRoundResultPanel>(result, p =>
            {
                p.CollectedText = Text("Collected", result.transform);
                p.RewardText = Text("Reward", result.transform);
                p.BackgroundButton = Button("Round Result Tap", result.transform);
            });

            var moreCharactersHint = Add<UI.Text>("More Characters Hint", canvas, h => h.text = "Больше букв!", false);
            var tutorialObject = Obj("Tutorial", canvas);
            var tutorial = Add<TutorialController>(tutorialObject);
            var t = tutorialObject.transform;
            var mask = Mask(t);
            Set(tutorial, "_parts", new AbstractTutorialPart[]
            {
                Part<BaikohPart1>("Baikoh Part 1", t, tutorial.NextPart, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                }),
                // Nothing in the scripts ends this part (no word game here): its hint takes a tap to go on.
                Part<BaikohPart2>("Baikoh Part 2", t, tutorial.NextPart, (p, k) =>
                {
                    p.ControlsHint = Add<UI.Text>("Controls Hint", k.Part, null, false);
                    Button("Baikoh Part 2 Continue", p.ControlsHint.transform, tutorial.NextPart, "Далее");
                }),
                Part<BaikohPart3>("Baikoh Part 3", t, tutorial.NextPart, (p, k) =>
                {
                    p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud; p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap;
                }),
                Part<BaikohPart4>("Baikoh Part 4", t, tutorial.NextPart, (p, k) =>
                {
                    p.Manager = mask; p.Timer = Rect(timer); p.Cat = k.Cat; p.CatEndPoint = k.CatEndPoint; p.Cloud = k.Cloud;
                    p.ContinueButton = k.Continue; p.BackgroundButton = k.Tap; p.MoreCharactersHint = moreCharactersHint;
                })
            });
        }
    }
}
