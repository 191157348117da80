/*
 * Shows the wait cursor over the whole application while an instance lives, and puts back whatever
 * override was set before when it is disposed.
 */
using System;
using System.Windows.Input;

namespace Dial.PlugIns.Standard.Offline.Export
{
	public class WaitCursor : IDisposable
	{
		private readonly Cursor _previousCursor;

		public WaitCursor()
		{
			_previousCursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
		}

		public void Dispose()
		{
			Mouse.OverrideCursor = _previousCursor;
		}
	}
}
