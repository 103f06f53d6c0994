/*
 * Shows a map image in an XNA window and lets the user place things on it with the mouse, in one
 * of two modes. Built with a bounds rectangle, it moves a shaded selection box that follows the
 * cursor. Built with a city list, it draws one marker per city; clicking a marker's label picks it
 * up, and it follows the cursor until the next click drops it. Update clamps positions to the map
 * and Draw paints map, box, then markers, while the form's click and closing events toggle and
 * guard the shared isPlacing flag. LoadContent must run before Update or Draw, since both read the
 * map texture it loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Windows.Forms;

internal sealed class RegionPickerGame : Game {
	// Methods
	public RegionPickerGame(Stream stream, Rectangle bounds, double horizontalScale, double verticalScale) {
		this.graphics = new GraphicsDeviceManager(this);
		// Rewinds the stream because LoadContent reads the whole image from it with
		// Texture2D.FromStream, then closes and disposes it, so the stream is used once.
		stream.Position = 0L;
		this.imageStream = stream;
		base.Content.RootDirectory = "Content";
		this.mapBounds = bounds;
		this.selectionBox = new FadingBorder(this.mapBounds, new Color(0xff, 0, 0, 80));
		this.selectionBox.SetEdgesOnly(false);
		// Replaces the content manager so later LoadContent calls resolve names from the embedded
		// resources exposed by Resources2.
		base.Content = new ResourceContentManager(this.Services, Resources2.GetResourceManager());
		this.form = (Form) Control.FromHandle(base.Window.Handle);
		base.IsMouseVisible = true;
		// Divisors used by GetScaledBoxPosition to map the box position back from window pixels.
		this.scaleX = horizontalScale;
		this.scaleY = verticalScale;
	}

	/// <summary>
	/// In city mode the box starts empty and hidden and isPlacing starts false, so the first click
	/// selects a marker instead of placing. Cities whose IsNewCity is true get no marker and cannot
	/// be moved here.
	/// </summary>
	public RegionPickerGame(Stream stream, CloneableList<LocationInfo> cities) : this(stream, Rectangle.Empty, 0.0, 0.0) {
		// A 1x1 rectangle at the mouse position, used to hit-test marker labels.
		this.cursorRect = new Rectangle();
		this.cursorRect.Height = 1;
		this.cursorRect.Width = 1;
		this.isPlacing = false;
		this.selectionBox.SetVisible(false);
		this.entries = new List<CityEntry>();
		foreach (LocationInfo city in cities) {
			if (!city.IsNewCity()) {
				CityEntry item = new CityEntry();
				item.City = city;
				// Markers start at opacity 0x9e (158), the resting level that Update and
				// Form_MouseClick return them to.
				item.Marker = new WeatherIcon("Config", city.GetCoordinates(), true, 0x9e);
				item.Marker.SetLabelText(city.GetAlternateName());
				item.Marker.SetValueText(75.ToString());
				item.Marker.SetPosition(city.GetCoordinates());
				this.entries.Add(item);
			}
		}
	}

	public Rectangle GetMapBounds() {
		return this.mapBounds;
	}

	public void SetMapBounds(Rectangle bounds) {
		this.mapBounds = bounds;
		this.selectionBox.SetBounds(this.mapBounds);
	}

	/// <summary>
	/// Divides the box's window position by the scale factors and rounds; for example, X 300 with
	/// scaleX 1.5 gives 200.
	/// </summary>
	public Vector2 GetScaledBoxPosition() {
		return new Vector2(((float) Math.Round(((double) this.selectionBox.GetBounds().X) / this.scaleX)), ((float) Math.Round(((double) this.selectionBox.GetBounds().Y) / this.scaleY)));
	}

	/// <summary>
	/// True whenever the city-list constructor ran, even for an empty list; this is how the class
	/// tells its two modes apart.
	/// </summary>
	public bool HasCities() {
		return (this.entries != null);
	}

	public string GetWindowTitle() {
		return this.windowTitle;
	}

	public void SetWindowTitle(string title) {
		this.windowTitle = title;
	}

	/// <summary>
	/// Sizes the back buffer to the map texture so window pixels and map pixels match 1:1, which
	/// the clamping in Update relies on; mapTexture must already be loaded.
	/// </summary>
	private void ApplyWindowSettings() {
		this.form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		this.graphics.PreferredBackBufferWidth = this.mapTexture.Width;
		this.graphics.PreferredBackBufferHeight = this.mapTexture.Height;
		this.graphics.SynchronizeWithVerticalRetrace = true;
		this.graphics.ApplyChanges();
		this.form.Text = this.windowTitle;
	}

	protected override void Draw(GameTime gameTime) {
		base.GraphicsDevice.Clear(Color.CornflowerBlue);
		// Deferred sorting paints in call order (map, box, markers), so later markers overlap
		// earlier ones, which is why the hit tests walk the list backwards.
		this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
		this.spriteBatch.Draw(this.mapTexture, Vector2.Zero, null, Color.White);
		this.selectionBox.Draw(this.spriteBatch);
		if (this.entries != null) {
			foreach (CityEntry entry in this.entries) {
				entry.Marker.Draw(this.spriteBatch);
			}
		}
		this.spriteBatch.End();
		base.Draw(gameTime);
	}

	protected override void Initialize() {
		base.Initialize();
	}

	protected override void LoadContent() {
		this.spriteBatch = new SpriteBatch(base.GraphicsDevice);
		// A single assignment hands the device to both EmbeddedTextureLoader and FadingBorder.
		FadingBorder.SetGraphicsDevice(EmbeddedTextureLoader.TargetDevice = base.GraphicsDevice);
		this.selectionBox.LoadContent(base.Content);
		this.mapTexture = Texture2D.FromStream(base.GraphicsDevice, this.imageStream);
		// Runs after the texture is loaded because it reads the texture's size.
		this.ApplyWindowSettings();
		if (this.entries != null) {
			foreach (CityEntry entry in this.entries) {
				entry.Marker.LoadContent(base.Content);
			}
		}
		// Mouse clicks and close requests come from the WinForms form under the game window, not
		// from XNA input.
		this.form.FormClosing += new FormClosingEventHandler(this.Form_FormClosing);
		this.form.MouseClick += new MouseEventHandler(this.Form_MouseClick);
		// The image is on the GPU now; the caller's stream is closed here and cannot be reused.
		this.imageStream.Close();
		this.imageStream.Dispose();
	}

	private void Form_FormClosing(object sender, FormClosingEventArgs e) {
		// While something is being placed, closing is cancelled; the message shown depends on
		// which mode is active.
		if (this.isPlacing) {
			MessageBox.Show(this.HasCities() ? "Please select a location for this city before closing the window." : "You haven't chosen an area yet. Move the shaded box to the desired region and left click to choose an area.", "Action required before closing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			e.Cancel = true;
		}
	}

	/// <summary>
	/// Toggles isPlacing. In city mode with nothing held, it searches labels topmost first: a hit
	/// selects that entry at full opacity and starts placing, and a miss returns without toggling.
	/// Otherwise (a city is held, or area mode), it drops the selection back to opacity 158 and
	/// toggles, so in area mode each click alternates between following the cursor and staying
	/// fixed.
	/// </summary>
	private void Form_MouseClick(object sender, MouseEventArgs e) {
		bool found = false;
		if (!this.isPlacing && this.HasCities()) {
			for (int i = this.entries.Count - 1; i > -1; i--) {
				if (this.cursorRect.Intersects(this.entries[i].Marker.GetLabelBounds())) {
					found = true;
					this.selectedEntry = this.entries[i];
					this.entries[i].Marker.SetOpacity(0xff);
					break;
				}
			}
			if (!found) {
				return;
			}
		}
		else {
			if (this.selectedEntry != null) {
				this.selectedEntry.Marker.SetOpacity(0x9e);
			}
			this.selectedEntry = null;
		}
		this.isPlacing = !this.isPlacing;
	}

	protected override void Update(GameTime gameTime) {
		this.isHovering = false;
		this.mouseX = Mouse.GetState().X;
		this.mouseY = Mouse.GetState().Y;
		if (this.isPlacing) {
			// Centres the box on the cursor, then clamps it: with box width 100 on an 800-wide
			// map, mouse X 30 gives -20, which is clamped to 0, and mouse X 780 reaches 830, so
			// the box is clamped to 700.
			this.boxX = this.mouseX - (this.selectionBox.GetBounds().Width / 2);
			this.boxY = this.mouseY - (this.selectionBox.GetBounds().Height / 2);
			this.boxX = ((this.boxX < 0) || ((this.mouseX + (this.selectionBox.GetBounds().Width / 2)) > this.mapTexture.Width)) ? ((this.boxX < 0) || ((this.mouseX + (this.selectionBox.GetBounds().Width / 2)) <= this.mapTexture.Width)) ? 0 : (this.mapTexture.Width - this.selectionBox.GetBounds().Width) : this.boxX;
			this.boxY = ((this.boxY < 0) || ((this.mouseY + (this.selectionBox.GetBounds().Height / 2)) > this.mapTexture.Height)) ? ((this.boxY < 0) || ((this.mouseY + (this.selectionBox.GetBounds().Height / 2)) <= this.mapTexture.Height)) ? 0 : (this.mapTexture.Height - this.selectionBox.GetBounds().Height) : this.boxY;
			this.selectionBox.SetBounds(new Rectangle(this.boxX, this.boxY, this.selectionBox.GetBounds().Width, this.selectionBox.GetBounds().Height));
			// In city mode the box is empty, so its width is 0 and the held city follows the
			// cursor point itself, clamped to the map.
			if (this.selectedEntry != null) {
				this.selectedEntry.City.SetCoordinates(new Vector2((float) this.boxX, (float) this.boxY));
				this.selectedEntry.Marker.SetPosition(this.selectedEntry.City.GetCoordinates());
			}
		}
		this.selectionBox.UpdateEdges();
		if (this.entries != null) {
			// cursorRect follows the mouse only in city mode, where Form_MouseClick hit-tests with
			// it.
			this.cursorRect.X = this.mouseX;
			this.cursorRect.Y = this.mouseY;
			for (int i = this.entries.Count - 1; i > -1; i--) {
				this.entries[i].Marker.Update(gameTime.ElapsedGameTime.TotalSeconds);
				// isHovering stops the search after the first hit in this topmost-first walk, so
				// only one label brightens to 0xc6 (198) per frame; the others, and all labels
				// while placing, drop to 158, and the selected entry keeps its own opacity.
				if ((!this.isPlacing && !this.isHovering) && (this.entries[i] != this.selectedEntry)) {
					this.isHovering = this.entries[i].Marker.GetLabelBounds().Intersects(this.cursorRect);
					this.entries[i].Marker.SetOpacity(this.isHovering ? ((double) 0xc6) : ((double) 0x9e));
				}
				else if (this.entries[i] != this.selectedEntry) {
					this.entries[i].Marker.SetOpacity(0x9e);
				}
			}
		}
		base.Update(gameTime);
	}

	protected override void UnloadContent() {
		// Releases textures shared through EmbeddedTextureLoader, along with the map texture and
		// each marker's content.
		EmbeddedTextureLoader.DisposeTextures();
		if (this.mapTexture != null) {
			this.mapTexture.Dispose();
		}
		if (this.entries != null) {
			foreach (CityEntry entry in this.entries) {
				entry.Marker.Unload();
			}
		}
	}

	// Fields
	private CityEntry selectedEntry;
	private FadingBorder selectionBox;
	private GraphicsDeviceManager graphics;
	private List<CityEntry> entries;
	private Rectangle mapBounds;
	private Rectangle cursorRect;
	private SpriteBatch spriteBatch;
	private Stream imageStream;
	private Texture2D mapTexture;
	/// <summary>
	/// Starts true so area mode follows the cursor at once; the city constructor sets it false.
	/// </summary>
	private bool isPlacing = true;
	private bool isHovering;
	private double scaleX;
	private double scaleY;
	private Form form;
	private int boxX;
	private int boxY;
	private int mouseX;
	private int mouseY;
	private string windowTitle;

	// Nested Types
	private sealed class CityEntry {
		// Fields
		public WeatherIcon Marker;
		/// <summary>
		/// Pairs a city with its marker; during placement Update writes the box position into City
		/// and copies it to Marker.
		/// </summary>
		public LocationInfo City;
	}
}
