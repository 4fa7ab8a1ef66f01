/*
 * Checks bitmap text and interface behaviour by building components on an engine host, stepping
 * it, and reading the resulting meshes and transforms. The constructor resets the host and builds
 * one TextManager font with a 9 by 8 grid of 32-pixel cells. Every TextDisplay made through
 * Display points its resourceGameObject at that font. Make keeps each new object inactive while
 * its fields are set, so Awake sees them as a scene would. Tests then drive coroutines, the mouse,
 * a virtual pad or the screen size, and assert on glyph quads, slide positions, bubble visibility,
 * anchor layout, drag limits and ribbon widths.
 */
using System;
using System.Globalization;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// Text and interface: bitmap text, labels, speech bubbles, screen fitting, trails (T1-T5).
public class Text
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own font, built after the
	/// host reset.
	/// </summary>
	GameObject font;

	public Text()
	{
		// The reset comes first so the prefab and font below are created on the host that the test
		// will step.
		EngineHost.Reset();
		// Maps this resource path to a factory returning a new object that carries
		// fjButtonControls.
		EngineHost.RegisterPrefab("world/controls/fjControllerManager", () => new GameObject("fjControllerManager", typeof(fjButtonControls)));
		// 71 glyphs in a 9 x 8 grid of 32-pixel cells (72 cells), each shown one unit square.
		font = Make<TextManager>("Font", null, m => { m.rows = 8; m.cols = 9; m.letterWidth = 32; m.letterHeight = 32; m.textureSize = new Vector2(288, 256); }).gameObject;
	}

	// Builds an object the way a scene holds it: fields set before Awake.
	static T Make<T>(string name, Transform parent, Action<T> set = null) where T : Component
	{
		var go = new GameObject(name);
		// While the object is inactive, AddComponent does not run Awake, so the set callback can
		// fill fields first.
		go.SetActive(false);
		go.transform.parent = parent;
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		// Activating now runs Awake with the fields already set.
		go.SetActive(true);
		return c;
	}

	TextDisplay Display(string name, Transform parent = null)
	{
		// All displays share the constructor's font, so the glyph widths and cells asserted below
		// hold for every display.
		return Make<TextDisplay>(name, parent, d => d.resourceGameObject = font);
	}

	/// <summary>
	/// Gives an empty array once a display has drawn nothing, which the empty-string and
	/// hidden-bubble checks rely on.
	/// </summary>
	static Vector3[] Verts(Component c) { return c.GetComponent<MeshFilter>().sharedMesh.vertices; }

	[Fact]
	public void T1_DrawText_builds_one_quad_per_glyph_spaced_by_width()
	{
		TextDisplay text = Display("Text");
		EngineHost.Step();
		text.DrawText("iab");
		Mesh mesh = text.GetComponent<MeshFilter>().sharedMesh;
		// Three glyphs of four vertices each give 12, and two triangles of three indices per glyph
		// give 18.
		Assert.Equal(12, mesh.vertexCount);
		Assert.Equal(18, mesh.triangles.Length);
		// 'i' is 0.4 of a cell wide, 'a' 0.8: each cell is centred on its glyph, which starts where the last one ended.
		float[] left = { mesh.vertices[0].x, mesh.vertices[4].x, mesh.vertices[8].x };
		// 'i' starts at 0 and is 0.4 wide, so its one-unit cell begins at 0 + (0.4 - 1) / 2 =
		// -0.3.
		Assert.Equal(-0.3f, left[0], 4);
		// 'a' starts where 'i' ended, at 0.4, and is 0.8 wide: 0.4 + (0.8 - 1) / 2 = 0.3.
		Assert.Equal(0.4f - 0.1f, left[1], 4);
		// 'b' starts at 0.4 + 0.8 = 1.2, and the 0.15 offset means it is 0.7 wide.
		Assert.Equal(1.2f - 0.15f, left[2], 4);
		// Vertex 0 is a top corner and vertex 2 a bottom one, so the quad is one unit tall.
		Assert.Equal(1f, mesh.vertices[0].y - mesh.vertices[2].y, 4);
		// 'a' is cell 0 (top left of the texture), 'b' cell 1.
		Assert.Equal(new Vector2(0f, 1f), mesh.uv[4]);
		// The u of cell 1 is one cell width, 32 of the 288 texture pixels; v stays 1 because both
		// cells lie in the top row.
		Assert.Equal(new Vector2(32f / 288f, 1f), mesh.uv[8]);

		// The widths read the same where the decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Cloned from the invariant culture so that only the two separators change between the
		// draws.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		// The finally block restores the culture even if DrawText throws, so later tests run under
		// the usual culture.
		try { text.DrawText("iab"); }
		finally { CultureInfo.CurrentCulture = culture; }
		// 'a' keeps the 0.3 left edge it had under the usual culture.
		Assert.Equal(0.4f - 0.1f, Verts(text)[4].x, 4);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void Characters_without_a_glyph_advance_by_a_space()
	{
		TextDisplay text = Display("Text");
		// The space and '~' draw no quad, so only a, b and c give vertices.
		text.DrawText("a b~c");
		Vector3[] v = Verts(text);
		Assert.Equal(12, v.Length);
		// Spaces are as wide as 'n' (0.7).
		Assert.Equal(0.8f + 0.7f - 0.15f, v[4].x, 4);
		// 'c' starts at 2.9, after 'b' and the '~', which advances like a space; the 0.17 offset
		// makes 'c' 0.66 wide.
		Assert.Equal(0.8f + 0.7f + 0.7f + 0.7f - 0.17f, v[8].x, 4);
		// Redrawing with no text replaces the mesh with one that holds no vertices.
		text.DrawText("");
		Assert.Empty(Verts(text));
	}

	[Fact]
	public void T2_Description_box_and_label_slide_in_with_their_text()
	{
		// The box and label are activated with no displays, and their displays are assigned
		// afterwards, before the first step.
		fjDescriptionBox box = Make<fjDescriptionBox>("Box", null);
		box.title = Display("Title", box.transform);
		box.description = Display("Description", box.transform);
		fjIntefaceLabel label = Make<fjIntefaceLabel>("Label", null);
		label.buttonDisplay = Display("Label", label.transform);
		label.ouyaButton = Display("Button", label.transform);
		EngineHost.Step();
		EngineHost.Step();
		// After two steps the box rests 25 units left of its 5.75 shown position.
		Assert.Equal(5.75f - 25f, box.transform.localPosition.x, 3);

		// UpdateMessage is a coroutine, so it has to be started on the box to run across frames.
		box.StartCoroutine(box.UpdateMessage("hat", "a red hat"));
		label.StartLabel("wear", "a", "");
		label.ShowLabel(0f);
		EngineHost.Play(1.5f);
		Assert.Equal(5.75f, box.transform.localPosition.x, 2);
		// "hat" is three glyphs; "a red hat" is nine characters with two spaces, so seven glyphs
		// and 28 vertices.
		Assert.Equal(12, Verts(box.title).Length);
		Assert.Equal(28, Verts(box.description).Length);
		Assert.Equal(-10f, label.transform.localPosition.x, 2);
		// "wear" gives four quads and the button letter "a" gives one.
		Assert.Equal(16, Verts(label.buttonDisplay).Length);
		Assert.Equal(4, Verts(label.ouyaButton).Length);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void Label_takes_its_button_and_a_click_counts_once()
	{
		InputDevice pad = EngineHost.PlugPad();
		fjIntefaceLabel label = Make<fjIntefaceLabel>("Label", null);
		label.buttonDisplay = Display("Label", label.transform);
		label.ouyaButton = Display("Button", label.transform);
		label.StartLabel("go", "c", "");
		label.ShowLabel(0f);
		label.ActivateLabel();
		EngineHost.Step();
		Assert.False(label.CheckInput());
		PressMouseOver(label);
		Assert.True(label.CheckInput());
		// The same click is not reported a second time.
		Assert.False(label.CheckInput());
		pad.Action4.SetValue(1f);
		EngineHost.Step();
		// Action4 on the pad counts as a press too.
		Assert.True(label.CheckInput());
	}

	// The main camera looks at the target from 5 m in front and the mouse button goes down over it.
	static void PressMouseOver(Component target)
	{
		// A new camera faces +z, so placing it 5 units behind the target along z makes it look
		// straight at the target.
		new GameObject("Main", typeof(Camera)) { tag = "MainCamera" }.transform.position = target.transform.position - Vector3.forward * 5f;
		// A box collider is added only when there is none, so the mouse has something to hit.
		if (!target.GetComponent<Collider>()) target.gameObject.AddComponent<BoxCollider>();
		// This is the screen centre, which lies on the camera's axis through the target.
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Input.SetKey(KeyCode.Mouse0, true);
		EngineHost.Step();
	}

	// A bubble prefab as a scene would hold it, and the interface camera it looks for.
	fjSpeechBubble Bubble()
	{
		// The camera is tagged so the bubble can find it by tag.
		var cam = new GameObject("InterfaceCamera", typeof(Camera)) { tag = "InterfaceCamera" };
		return Make<fjSpeechBubble>("Bubble", null, b =>
		{
			b.speachHolder = new GameObject("Holder").transform;
			b.speachHolder.parent = b.transform;
			b.smallRenderer = new GameObject("Small", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			// The large renderer carries fjSpeechRenderer, which the hidden-bubble test reads
			// through bubble.speechRenderer.
			b.largeRenderer = new GameObject("Large", typeof(MeshRenderer), typeof(fjSpeechRenderer)).GetComponent<MeshRenderer>();
			b.smallRenderer.transform.parent = b.speachHolder;
			b.largeRenderer.transform.parent = b.speachHolder;
			b.dialogue1 = Display("Dialogue1", b.speachHolder);
			b.dialogue2 = Display("Dialogue2", b.speachHolder);
			b.ouyaButton = Display("Button", b.speachHolder);
		});
	}

	[Fact]
	public void T3_Speech_bubble_follows_its_speaker_then_hides()
	{
		Bubble();
		fjAvatarSpeechFocus speaker = Make<fjAvatarSpeechFocus>("Speaker", null, s => s.maxSpeechBubbles = 2);
		EngineHost.Step();
		speaker.dropSpeech("hello");
		speaker.transform.position = new Vector3(3f, 2f, 1f);
		// The speaker moves after dropSpeech, and three steps let the bubble reach it.
		EngineHost.Steps(3);
		fjSpeechBubble bubble = speaker.speechBubbles[0];
		Assert.Equal(speaker.transform.position, bubble.transform.position);
		Assert.True(bubble.largeRenderer.enabled);
		// "hello" is five glyphs, so 20 vertices.
		Assert.Equal(20, Verts(bubble.dialogue1).Length);
		speaker.transform.position = new Vector3(-4f, 2f, 0f);
		EngineHost.Step();
		Assert.Equal(speaker.transform.position, bubble.transform.position);

		// After 5.5 seconds the bubble is hidden and its text is cleared.
		EngineHost.Play(5.5f);
		Assert.False(bubble.largeRenderer.enabled);
		Assert.Empty(Verts(bubble.dialogue1));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void Hidden_bubble_stops_collecting_screen_positions_and_unknown_profiles_show_nothing()
	{
		new GameObject("Main", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -5);
		fjSpeechBubble bubble = Bubble();
		EngineHost.Step();
		// The bubble tracks its own transform, in front of the main camera at z -5.
		bubble.setTrackTransfrom(bubble.transform);
		bubble.StartCoroutine(bubble.UpdateMessage("hi", "", "", 0.2f));
		EngineHost.Steps(2);
		var positions = bubble.speechRenderer.GetScreenRenderPositions();
		Assert.NotEmpty(positions);
		EngineHost.Play(0.5f);
		Assert.False(bubble.largeRenderer.enabled);
		// The count is taken once the bubble is hidden, and one more step must not add to it.
		int collected = positions.Count;
		EngineHost.Step();
		Assert.Equal(collected, positions.Count);

		Assert.NotNull(bubble.GetProfile());
		// An unknown profile name must leave both renderers off.
		bubble.displayMessage("nobody");
		EngineHost.Step();
		Assert.False(bubble.smallRenderer.enabled || bubble.largeRenderer.enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	// Anchors 2 wide and 3 high: the 320x480 reference.
	static ScaleToFitInterface Interface(Action<ScaleToFitInterface> set = null)
	{
		// The anchors span x -1..1 and y -1.5..1.5, a 2:3 shape.
		return Make<ScaleToFitInterface>("Interface", null, s =>
		{
			s.topLeft = new GameObject("TL").transform; s.topLeft.position = new Vector3(-1f, 1.5f, 0f);
			s.topRight = new GameObject("TR").transform; s.topRight.position = new Vector3(1f, 1.5f, 0f);
			s.bottomLeft = new GameObject("BL").transform; s.bottomLeft.position = new Vector3(-1f, -1.5f, 0f);
			s.bottomRight = new GameObject("BR").transform; s.bottomRight.position = new Vector3(1f, -1.5f, 0f);
			if (set != null) set(s);
		});
	}

	static InterfaceAlignment Element(Vector3 at, fjScaleAlignment alignment)
	{
		// The object is inactive so the alignment and position are set before Awake reads them.
		var go = new GameObject("Element");
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<InterfaceAlignment>().scaleAlignment = alignment;
		go.SetActive(true);
		return go.GetComponent<InterfaceAlignment>();
	}

	[Fact]
	public void T4_Anchors_spread_to_the_screen_and_elements_follow()
	{
		// A square screen has aspect 1 against the reference 2/3, so it is 1 / (2/3) = 1.5 times
		// as wide.
		Screen.SetResolution(960, 960, false);
		ScaleToFitInterface fit = Interface();
		InterfaceAlignment element = Element(new Vector3(0.8f, 1.3f, 0f), fjScaleAlignment.TOPRIGHT);
		EngineHost.Step();
		// 960x960 against 320x480 is 1.5 times as wide.
		Assert.Equal(1.5f, fit.topRight.position.x, 4);
		Assert.Equal(-1.5f, fit.bottomLeft.position.x, 4);
		// The element sat 0.2 left of the top-right anchor, and 1.5 - 0.2 = 1.3.
		Assert.Equal(1.3f, element.transform.position.x, 4);
		Screen.SetResolution(480, 960, false);
		EngineHost.Step();
		// Half as wide as the reference is 0.75: the anchors close in and shrink.
		Assert.Equal(0.75f, fit.topRight.position.x, 4);
		// The 0.2 offset shrinks with the scale: 0.75 - 0.15 = 0.6.
		Assert.Equal(0.75f - 0.2f * 0.75f, element.transform.position.x, 4);
	}

	[Fact]
	public void Element_added_after_layout_keeps_its_place_by_its_anchor()
	{
		Screen.SetResolution(960, 960, false);
		Interface();
		EngineHost.Step();
		// The element is placed 0.2 right of the anchor's starting x and added after layout, so it
		// lands 0.2 right of the moved anchor: 1.5 + 0.2.
		InterfaceAlignment element = Element(new Vector3(1.2f, 1.5f, 0f), fjScaleAlignment.TOPRIGHT);
		Assert.Equal(1.7f, element.transform.position.x, 4);
	}

	[Fact]
	public void Dragging_stops_at_the_limits_set()
	{
		var strip = new GameObject("Strip");
		// The handle is a child of the strip, and the assertion reads the strip's position.
		fjDragSprites drag = Make<fjDragSprites>("Handle", strip.transform);
		drag.SetLimits(-2f, 2f, 1f);
		// At 1.5 per step, three steps would pass 2, so the strip has to stop at the upper limit.
		Input.SetAxis("Mouse X", 1.5f);
		PressMouseOver(drag);
		EngineHost.Steps(3);
		Assert.Equal(2f, strip.transform.position.x);
	}

	// A trail drawn by fjAutoTrail behind a mover going along z; the ribbon lies across x.
	fjAutoTrail Mover()
	{
		GameObject ribbon = EngineHost.BuildAsset(() => new GameObject("Trail", typeof(fjLazerTrail)));
		ribbon.GetComponent<fjLazerTrail>().drawElements = 10;
		return Make<fjAutoTrail>("Mover", null, a => { a.trailObject = ribbon; a.trailWidth = 1f; });
	}

	// Moves the trail's object 12 steps forward and returns the ribbon it drew.
	static fjLazerTrail MoveTrail(fjAutoTrail mover)
	{
		EngineHost.Step();
		for (int i = 0; i < 12; i++)
		{
			mover.transform.position += new Vector3(0f, 0f, 1f);
			EngineHost.Step();
		}
		// Single throws unless exactly one trail has a MeshFilter, so a missing or doubled ribbon
		// fails here.
		return UnityEngine.Object.FindObjectsOfType<fjLazerTrail>().Single(t => t.GetComponent<MeshFilter>());
	}

	static float Width(Vector3[] v, SegmentDefinition s) { return Vector3.Distance(v[s.A], v[s.B]); }

	[Fact]
	public void T5_Ribbon_follows_the_moving_object_and_tapers()
	{
		fjAutoTrail mover = Mover();
		fjLazerTrail trail = MoveTrail(mover);
		Vector3[] v = Verts(trail);
		// This point is half of the 1-unit width to the +x side of the mover's final position.
		Assert.Contains(mover.transform.position + new Vector3(0.5f, 0f, 0f), v);
		float[] widths = trail.segments.Select(s => Width(v, s)).ToArray();
		// The widths are the full width near the head, 0.2 (rounded to three decimals) somewhere
		// along the ribbon, and zero at the tail.
		Assert.Contains(1f, widths);
		Assert.Contains(0.2f, widths.Select(w => (float)Math.Round(w, 3)));
		Assert.Contains(0f, widths);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void Ended_trail_pulls_in_before_it_goes()
	{
		fjAutoTrail mover = Mover();
		fjLazerTrail trail = MoveTrail(mover);
		mover.StartCoroutine(mover.End());
		EngineHost.Steps(12);
		Vector3[] v = Verts(trail);
		// Twelve steps after End starts, every segment has closed to under a thousandth.
		Assert.True(trail.segments.All(s => Width(v, s) < 0.001f));
		EngineHost.Play(1f);
		// Unity's destroyed-object check makes a destroyed trail test false.
		Assert.False(trail);
	}

	[Fact]
	public void Arrow_trail_lies_across_its_target_and_ends_after_collapsing()
	{
		var arrow = new GameObject("Arrow");
		// The arrow is turned 45 degrees about y, so it moves diagonally across x and z.
		arrow.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
		fjArrowTrail trail = Make<fjArrowTrail>("ArrowTrail", null);
		trail.StartTrail(arrow);
		for (int i = 0; i < 5; i++)
		{
			arrow.transform.position += arrow.transform.forward * 2f;
			EngineHost.Step();
		}
		Vector3[] v = Verts(trail);
		SegmentDefinition s = trail.segments[1];
		// Segment 1 is 0.1 wide, and its two vertices differ only in x.
		Assert.Equal(0.1f, Vector3.Distance(v[s.A], v[s.B]), 4);
		Assert.Equal(0f, (v[s.A] - v[s.B]).y, 4);
		Assert.Equal(0f, (v[s.A] - v[s.B]).z, 4);
		trail.tidyUp();
		EngineHost.Play(2f);
		Assert.False(trail);
		Assert.Empty(EngineHost.exceptions);
	}
}
