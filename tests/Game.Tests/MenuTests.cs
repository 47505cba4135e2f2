/*
 * Drives MenuManager on a bare canvas built in the boot callback, plus a virtual joystick and the
 * FPS display. The engine is stepped so Escape presses, fades and destroys take effect. Menus come
 * from the manager's menuPrefabs list and are opened by index, name or prefab. Opened menus form a
 * stack whose Top is the one in front. Destroyed menus and panels are checked with ==, which
 * Unity's overloaded equality makes true for destroyed objects, while Assert.Null would still see
 * the C# reference.
 */
using System.Collections.Generic;
using GameBasic.IO;
using GameBasic.UI;
using TeamUtility.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Static and reassigned by every Boot, so it holds the manager of the scene booted last.
	/// </summary>
	static MenuManager manager;

	// A root canvas with its MenuManager and three inactive menu templates: A, B and a popup P.
	static void Boot()
	{
		Engine.Reset();
		Engine.Boot("Test", () =>
		{
			var canvas = new GameObject("Canvas");
			canvas.AddComponent<RectTransform>();
			manager = canvas.AddComponent<MenuManager>();
			foreach (string name in new[] { "A", "B", "P" })
			{
				var template = new GameObject(name);
				template.SetActive(false);
				manager.menuPrefabs.Add(template.AddComponent<Menu>());
				// B holds its own content manager, which must not become the Root.
				if (name == "B") template.AddComponent<MenuManager>();
			}
		});
		// One frame runs the new scene before tests read Root or open menus.
		Engine.Step();
	}

	/// <summary>
	/// List.Find returns null when no template has that name.
	/// </summary>
	static Menu Prefab(string name) { return manager.menuPrefabs.Find(p => p.name == name); }

	[Fact]
	public void StackOpensPopsUpAndClosesOnBackKey()
	{
		Boot();
		Assert.Same(manager, MenuManager.Root);
		// Opening B hides A beneath it, while a popup on top leaves B shown.
		Menu a = manager.Open(0);
		Menu b = manager.Open("B");
		Assert.Same(manager, MenuManager.Root);
		Assert.False(a.gameObject.activeSelf);
		Menu p = manager.Popup(Prefab("P"));
		Assert.Equal(3, manager.Count);
		Assert.Same(p, manager.Top());
		Assert.True(b.gameObject.activeSelf);
		Assert.True(p.isPopUp);
		UIEmptyPanel panel = p.popPanel;
		Assert.NotNull(panel);

		// With no back handler, Escape closes the top popup and destroys its panel once the next
		// frame runs.
		InputDevice.PressKeyOneFrame(KeyCode.Escape);
		Engine.Step();
		Assert.Same(b, manager.Top());
		Assert.True(p == null && panel == null);

		manager.CloseTopMenu();
		Engine.Step();
		// CloseTopMenu destroys B and shows A again.
		Assert.True(b == null);
		Assert.Same(a, manager.Top());
		Assert.True(a.gameObject.activeSelf);
	}

	[Fact]
	public void BackKeyGoesToTheHandlerInsteadOfClosing()
	{
		Boot();
		Menu a = manager.Open(0);
		var backs = new List<Menu>();
		// With a handler set, Escape calls it with the menu and leaves the stack as it was.
		a.backEventHandler = backs.Add;
		InputDevice.PressKeyOneFrame(KeyCode.Escape);
		Engine.Step();
		Assert.Equal(new[] { a }, backs);
		Assert.Same(a, manager.Top());
	}

	[Fact]
	public void MenuShownAgainDuringItsFadeOutStaysShown()
	{
		Boot();
		foreach (Menu m in manager.menuPrefabs)
			m.openEffect.enabled = m.closeEffect.enabled = true;
		Menu a = manager.Open(0);
		Engine.Step(30);
		a.SetVisible(false);
		// 3 frames are 0.05 s.
		Engine.Step(3);      // inside the 0.15 s fade-out
		a.SetVisible(true);
		Engine.Step(30);
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(1f, a.canvasGroup.alpha);

		manager.Open("B");   // A fades out under B
		// Closing B three frames into A's fade-out must still leave A fully shown.
		Engine.Step(3);
		manager.CloseTopMenu();
		Engine.Step(30);
		Assert.True(a.gameObject.activeSelf);
		Assert.Equal(1f, a.canvasGroup.alpha);
	}

	[Fact]
	public void OpenNextFollowsTheTopMenusPrefabAndCloseAllEmpties()
	{
		Boot();
		manager.Open("A");
		// The prefab after A in menuPrefabs is B.
		Assert.Equal("B", manager.OpenNext().name);
		// Passing false opens the popup without a panel.
		Assert.Null(manager.Popup(Prefab("P"), false).popPanel);
		manager.CloseAll();
		Engine.Step();
		Assert.Equal(0, manager.Count);
		Assert.Null(manager.Top());
	}

	[Fact]
	public void JoystickDragSetsTheMobileAxisUntilReleased()
	{
		Engine.Reset();
		Engine.Boot("Test", () =>
		{
			var input = new GameObject("Input").AddComponent<InputManager>();
			var mobile = new InputConfiguration { name = "Mobile" };
			mobile.axes.Add(new AxisConfiguration { name = "Horizontal", type = InputType.AnalogAxis });
			mobile.axes.Add(new AxisConfiguration { name = "Vertical", type = InputType.AnalogAxis });
			input.inputConfigurations.Add(mobile);
			InputManager.SetInputConfiguration("Mobile", PlayerID.One);
			var stick = new GameObject("VirtualJoystick");
			stick.AddComponent<RectTransform>();
			stick.transform.position = new Vector3(200, 200, 0);
			stick.AddComponent<VirtualJoystick>();
		});
		// The drag starts on the stick at (200, 200) and moves 200 right over 2 frames, giving a
		// full Horizontal of 1 and then 0 once released.
		InputDevice.Drag(new Vector2(200, 200), new Vector2(400, 200), 2);
		Engine.Step(2);
		Assert.Equal(1f, InputManager.GetAxis("Horizontal"));
		Engine.Step(2);
		Assert.Equal(0f, InputManager.GetAxis("Horizontal"));
		// A drag starting away from the stick leaves the axis at 0.
		InputDevice.Drag(new Vector2(600, 200), new Vector2(800, 200), 2);
		Engine.Step(3);
		Assert.Equal(0f, InputManager.GetAxis("Horizontal"));
	}

	[Fact]
	public void SystemStatShowsFrameRatePlatformAndDebugText()
	{
		Engine.Reset();
		SimpleSystemStat stat = null;
		Engine.Boot("Test", () => stat = Object.Instantiate(Resources.Load<SimpleSystemStat>("UI_FPS")));
		stat.platfromText = "PC";
		stat.debugText = "loading";
		Engine.Step(60);
		// The FPS count, the platform text and the debug text, one per line.
		Assert.Equal("FPS: 60\nPC\nloading", stat.text.text);
	}
}
