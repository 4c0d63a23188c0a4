// The start: plays the game in the terminal. Frames run at 60 a second; each typed line is a button
// or key pressed for one frame, left/right/stop for the Horizontal axis, "wait N" to let N seconds
// pass, or quit. After each line it prints what a player would see.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The first argument picks a scene index from Scenes.Register; with no argument it is 3, the main
// menu. A non-numeric argument makes int.Parse throw before anything loads.
int start = args.Length > 0 ? int.Parse(args[0]) : 3;
Scenes.Register();
// IntroScene and EndingScene never call Persistent, so for 4 or 6 the menu scene is loaded first,
// and its builder runs Persistent before the requested scene loads.
if (start == 4 || start == 6) Host.Load(3);
Host.Load(start);
Console.WriteLine("Buttons: Submit Jump Attack Special Special2 Special3 Cancel; keys: Escape Return UpArrow DownArrow LeftArrow RightArrow;");
Console.WriteLine("left, right, stop move the hero; wait N lets N seconds pass; quit ends.");

var lines = new BlockingCollection<string>();
// Console reads block, so a background thread feeds trimmed lines into the queue while the frame
// loop keeps its timing. Marking the queue complete at end of input lets the loop stop once the
// queue is drained.
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) lines.Add(line.Trim());
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
// Commands are taken only once frames reaches resumeAt, so starting resumeAt at 1 runs one frame
// before the first report.
long frames = 0, resumeAt = 1;
bool report = true;
while (!Host.QuitRequested)
{
    // Catches up with wall time at 60 frames a second: after 0.5 s the loop runs until frames is
    // 30, and each step advances the host, then the menu hook.
    for (; frames < clock.Elapsed.TotalSeconds * 60 && !Host.QuitRequested; frames++)
    {
        Host.Frame();
        Scenes.Tick();
    }
    if (frames < resumeAt) { Thread.Sleep(5); continue; }
    if (report) { Console.WriteLine(Describe()); report = false; }
    // Waits at most 5 ms for a line so that frames keep running while nothing is typed; once input
    // has ended and the queue is empty, the loop ends.
    if (!lines.TryTake(out string command, 5)) { if (lines.IsCompleted) break; continue; }
    string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    if (words[0] == "quit") break;
    resumeAt = frames + 1;
    report = true;
    switch (words[0])
    {
        case "left": Host.SetAxis("Horizontal", -1); break;
        case "right": Host.SetAxis("Horizontal", 1); break;
        case "stop": Host.SetAxis("Horizontal", 0); break;
        // Holds input for N*60 frames, so "wait 2.5" gives 150 frames; a bare wait counts as one
        // second, and an unparsable N throws.
        case "wait": resumeAt = frames + (long)(double.Parse(words.ElementAtOrDefault(1) ?? "1") * 60); break;
        default: Host.Press(words[0]); break;
    }
}
Console.WriteLine(Host.QuitRequested ? "The game asked to quit." : "Bye.");

static string Describe()
{
    var seen = new System.Text.StringBuilder($"--- scene {Host.Scene} {Host.SceneName}, {Host.Time:0.0} s\n");
    Camera cam = Scenes.Find<Camera>();
    // Text under a root named Canvas always counts as visible. Other text counts only within 9
    // units across and 5 up or down of the camera, so text at x 30 is hidden while the camera is
    // at x 0.
    bool OnScreen(Component c) => c.transform.root.name == "Canvas" ||
        cam != null && Math.Abs(c.transform.position.x - cam.transform.position.x) <= 9 && Math.Abs(c.transform.position.y - cam.transform.position.y) <= 5;
    var texts = Host.Objects.Where(g => g.activeInHierarchy)
        .SelectMany(g => new[] { g.GetComponent<Text>() is Text t && t.enabled && OnScreen(t) ? t.text : null,
                                 g.GetComponent<GUIText>() is GUIText gt && gt.enabled ? gt.text : null })
        .Where(s => !string.IsNullOrEmpty(s)).Select(s => "\"" + s.Replace("\n", " / ").Trim() + "\"");
    seen.AppendLine("on screen: " + string.Join("  ", texts));
    // An enabled GUITexture that is more than half opaque, such as a fader or a splash, is read as
    // a dark screen.
    if (Host.Objects.Any(g => g.activeInHierarchy && g.GetComponent<GUITexture>() is GUITexture f && f.enabled && f.color.a > 0.5f))
        seen.AppendLine("the screen is dark");
    if (EventSystem.current != null && EventSystem.current.enabled && EventSystem.current.currentSelectedGameObject != null)
        seen.AppendLine("selected: " + EventSystem.current.currentSelectedGameObject.name);
    MainMenuBehaviour arrow = Scenes.Find<MainMenuBehaviour>();
    if (arrow != null && arrow.arrowSprite.enabled) seen.AppendLine("arrow at: " + arrow.arrowPosition[arrow.moverInt].name);
    GameController gc = GameController.gameVariables;
    if (gc != null)
    {
        if (gc.audioS.isPlaying) seen.AppendLine("music: " + gc.audioS.clip.name);
        if (gc.player != null && gc.player.activeSelf)
            seen.AppendLine($"hero at {gc.player.transform.position}, gems {gc.numOfDiamonds}, progress {gc.gameProgress}");
    }
    GameControl control = GameControl.variables;
    if (control != null)
    {
        if (control.backgroundMusic.isPlaying) seen.AppendLine("music: " + control.backgroundMusic.clip.name);
        if (control.goblin.activeSelf) seen.AppendLine($"goblin at {control.goblin.transform.position}");
    }
    return seen.ToString().TrimEnd();
}
