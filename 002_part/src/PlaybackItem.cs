/*
 * Represents one media clip with its start frame, volume, rate, loop flag and progress, optionally
 * linked to a next clip to form a chain. Open, Release and Serialize follow next, so calling them
 * on the head reaches every later clip. SyncWithNext hands playback between a clip and its next
 * clip, keeping positions aligned relative to each clip's start frame. Advance turns a tick
 * counter into a progress fraction, which PlayFromStart resets. A clip holds an OpenCommand player
 * only between Open and Release.
 */
using System;
using System.Collections.Generic;
using WS4000.Org.Mentalis.Multimedia;

internal sealed class PlaybackItem : IComparable<PlaybackItem>
{
	private string path;

	/// <summary>
	/// Saved by its label and restored by matching that label against the scenarios passed to
	/// Deserialize.
	/// </summary>
	private WeatherScenario source;

	private int startFrame;

	private int volume;

	private uint tickCount;

	private double progress;

	private PlaybackItem next;

	private bool loop;

	private float rate;

	private OpenCommand player;

	private bool swapping;

	/// <summary>
	/// This clip's position at the moment playback moved to next; the reverse hand-off resumes from
	/// it.
	/// </summary>
	private int resumeFrame;

	private PlaybackItem()
	{
	}

	public PlaybackItem(string path, WeatherScenario source, int startFrame)
	{
		this.path = path;
		this.source = source;
		this.startFrame = startFrame;
		// Large start value so the first Advance clamps it to totalTicks and progress reads 1
		// until PlayFromStart sets it to 0.
		this.tickCount = 2147483646u;
		this.volume = 1000;
		this.rate = 1f;
	}

	public string Serialize()
	{
		// Fields are joined with "?" and field 9 is the whole serialized next clip, so a chain
		// nests its separators inside the last field; a null source writes an empty label.
		return string.Concat(new string[]
		{
			"1=",
			this.path,
			"?",
			"2=",
			(this.source == null) ? string.Empty : this.source.GetLabel(),
			"?",
			"3=",
			this.startFrame.ToString(DrawHelper.Culture),
			"?",
			"4=",
			this.volume.ToString(DrawHelper.Culture),
			"?",
			"5=",
			this.tickCount.ToString(DrawHelper.Culture),
			"?",
			"6=",
			this.progress.ToString(DrawHelper.Culture),
			"?",
			"7=",
			this.loop.ToString(),
			"?",
			"8=",
			this.rate.ToString(DrawHelper.Culture),
			"?",
			"9=",
			(this.next == null) ? string.Empty : this.next.Serialize()
		});
	}

	public static PlaybackItem Deserialize(string serialized, List<WeatherScenario> scenarios)
	{
		if (serialized.Equals(string.Empty))
		{
			return null;
		}
		PlaybackItem item = new PlaybackItem();
		// The piece count selects the layout: a lone nine-field item gives 9 pieces and each
		// nested item adds 8 (17, 25, ...), while 7 or 13 pieces select a seven-field layout whose
		// field 7 holds the next item; the split limit then keeps everything nested in the final
		// field.
		int num = DrawHelper.Split(serialized, "?").Length;
		bool flag = num == 13 || num == 7;
		string[] array = DrawHelper.SplitLimited(serialized, "?", flag ? 7 : 9);
		for (int i = 0; i < array.Length; i++)
		{
			string entry = array[i];
			string[] array2 = DrawHelper.SplitLimited(entry, "=", 2);
			string text = array2[0];
			switch (text)
			{
			case "1":
				item.path = array2[1];
				break;
			case "2":
				// An unmatched label leaves source null, as List.Find returns null when nothing
				// matches.
				item.source = scenarios.Find(delegate(WeatherScenario scenario)
				{
					return scenario.GetLabel().Equals(array2[1]);
				});
				break;
			case "3":
				item.startFrame = int.Parse(array2[1], DrawHelper.Culture);
				break;
			case "4":
				item.volume = int.Parse(array2[1], DrawHelper.Culture);
				break;
			case "5":
				item.tickCount = uint.Parse(array2[1], DrawHelper.Culture);
				break;
			case "6":
				item.progress = double.Parse(array2[1], DrawHelper.Culture);
				break;
			case "7":
				// In the seven-field layout field 7 is the next item; otherwise it is the loop
				// flag.
				if (flag)
				{
					item.next = PlaybackItem.Deserialize(array2[1], scenarios);
				}
				else
				{
					item.loop = bool.Parse(array2[1]);
				}
				break;
			case "8":
				item.rate = float.Parse(array2[1], DrawHelper.Culture);
				break;
			case "9":
				item.next = PlaybackItem.Deserialize(array2[1], scenarios);
				break;
			}
		}
		return item;
	}

	/// <summary>
	/// Reopens this clip and, in turn, every later clip in the chain; swapping stays true while the
	/// chain opens, so PlayFromStart on a later clip does not start it.
	/// </summary>
	public void Open()
	{
		// Releasing first disposes any player this clip and later clips hold before new ones are
		// created.
		this.Release();
		this.swapping = true;
		this.player = new OpenCommand(this.path);
		if (this.next != null)
		{
			this.next.Open();
		}
		this.swapping = false;
	}

	public float GetRate()
	{
		return this.rate;
	}

	public void SetRate(float value)
	{
		this.rate = value;
	}

	public bool GetLoop()
	{
		return this.loop;
	}

	public void SetLoop(bool value)
	{
		this.loop = value;
	}

	public int GetVolume()
	{
		return this.volume;
	}

	public void SetVolume(int value)
	{
		this.volume = value;
	}

	public bool IsNextActive()
	{
		return this.next != null && this.next.IsPlaying();
	}

	public void SyncWithNext(bool switchToNext)
	{
		if (this.next == null)
		{
			return;
		}
		// Hands off only when this clip is open and next is not already playing.
		if (switchToNext && !this.IsNextActive() && this.player != null)
		{
			if (this.next.player == null)
			{
				this.next.Open();
			}
			this.next.player.SetVolume(this.next.volume);
			// Maps this clip's offset from its own start frame onto next's start frame, clamped at
			// 0; for example startFrame 100, position 250 and next.startFrame 40 give 190.
			int num = this.next.startFrame + (this.player.GetPosition() - this.startFrame);
			num = ((num >= 0) ? num : 0);
			// If the mapped frame is past next's length, nothing changes and this clip keeps
			// playing.
			if (num < this.next.player.GetLength())
			{
				this.next.player.PlayFrom(num);
				// Saving the position and parking this player at its end lets the reverse hand-off
				// resume where it left off.
				this.resumeFrame = this.player.GetPosition();
				this.player.Stop();
				this.player.Seek(this.player.GetLength());
				return;
			}
		}
		else if (!switchToNext && this.IsNextActive() && this.player != null)
		{
			// Adds how far next has moved since the hand-off to the saved position; continuing the
			// example, resumeFrame 250 and next now at 300 give 250 + (300 - 190) = 360.
			int num2 = this.resumeFrame + (this.next.player.GetPosition() - (this.next.startFrame + (this.resumeFrame - this.startFrame)));
			if (num2 < this.player.GetLength())
			{
				this.player.PlayFrom(num2);
				// Releasing next also releases every clip after it.
				this.next.Release();
			}
		}
	}

	public void StopAtEnd()
	{
		if (this.player != null)
		{
			this.player.Stop();
			this.player.Seek(this.player.GetLength());
		}
	}

	/// <summary>
	/// Needs an open player, as it calls the player directly.
	/// </summary>
	public int GetPlayerVolume()
	{
		return this.player.GetVolume();
	}

	public void SetPlayerVolume(int value)
	{
		this.player.SetVolume(value);
	}

	public string GetPath()
	{
		return this.path;
	}

	public void SetPath(string value)
	{
		this.path = value;
	}

	public PlaybackItem GetNext()
	{
		return this.next;
	}

	public void SetNext(PlaybackItem value)
	{
		this.next = value;
	}

	/// <summary>
	/// Takes the text after the last backslash; a path without one is returned whole.
	/// </summary>
	public string GetFileName()
	{
		string[] array = this.path.Split(new char[]
		{
			'\\'
		});
		return array[array.Length - 1];
	}

	public WeatherScenario GetSource()
	{
		return this.source;
	}

	public void SetSource(WeatherScenario value)
	{
		this.source = value;
	}

	public int GetStartFrame()
	{
		return this.startFrame;
	}

	public void SetStartFrame(int value)
	{
		this.startFrame = value;
	}

	public int GetLength()
	{
		if (this.player != null)
		{
			return this.player.GetLength();
		}
		return -1;
	}

	public void RestartAll()
	{
		this.Open();
		// Open has already opened the chain, so this clip and the next both start from their start
		// frames.
		this.PlayFromStart();
		// Only when there is a next clip.
		if (this.next != null)
		{
			this.next.PlayFromStart();
		}
	}

	public double GetProgress()
	{
		return this.progress;
	}

	public bool IsPlaying()
	{
		return this.player != null && this.player.GetStatus() == StatusInfo.Playing;
	}

	public bool IsPaused()
	{
		return this.player != null && this.player.GetStatus() == StatusInfo.Paused;
	}

	public void SetPaused(bool value)
	{
		if (this.player != null)
		{
			this.player.SetPaused(value);
		}
	}

	public bool IsAtEnd()
	{
		return this.player != null && this.player.GetPosition() == this.player.GetLength();
	}

	public void PlayFromStart()
	{
		// Resetting the counter makes the next Advance report progress 0.
		this.tickCount = 0u;
		// Opening here also opens every later clip in the chain.
		if (this.player == null)
		{
			this.Open();
		}
		if (!this.swapping)
		{
			this.player.SetVolume(this.volume);
			this.player.PlayFrom(this.startFrame);
		}
	}

	public bool IsSwappingState()
	{
		return this.swapping;
	}

	public void Release()
	{
		if (this.player != null)
		{
			// Only a playing player is stopped before disposal; the chain is then released
			// recursively.
			if (this.player.GetStatus() == StatusInfo.Playing)
			{
				this.player.Stop();
			}
			this.player.Dispose();
			this.player = null;
		}
		if (this.next != null)
		{
			this.next.Release();
		}
	}

	public void Advance(int totalTicks)
	{
		// Clamps, computes, then increments; with totalTicks 100 and a count of 0, calls give 0,
		// 0.01, ..., 1.0, and later calls stay at 1.0 because the count is clamped back to 100.
		this.tickCount = ((this.tickCount > totalTicks) ? ((uint)totalTicks) : this.tickCount);
		this.progress = (double)this.tickCount / (double)totalTicks;
		this.tickCount += 1u;
	}

	public int CompareTo(PlaybackItem other)
	{
		// Orders by file name only, ignoring folders and every other field.
		return this.GetFileName().CompareTo(other.GetFileName());
	}
}
