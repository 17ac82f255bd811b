/*
 * Computes the visible and hidden edge lines of a viewport's model as seen from one view direction
 * fixed at construction. GetLinesOnPage regenerates the entities, sets the view, fits the zoom and
 * runs a HiddenLines job on the viewport. It then converts that job's results.
 */
using System.Collections.Generic;
using ScreenLine = Renledex.Graphics.ScreenLine;

namespace Renledex.Utilities
{
    public class EyeshotLines
    {
        private devDept.Eyeshot.viewType _view;
        private devDept.Eyeshot.ViewportLayout _viewport;

        public EyeshotLines(devDept.Eyeshot.ViewportLayout viewport, devDept.Eyeshot.viewType view)
        {
            _viewport = viewport;
            _view = view;
        }

        public void GetLinesOnPage(out List<ScreenLine> edges, out List<ScreenLine> hiddenEdges)
        {
            _viewport.Entities.Regen();
            _viewport.Entities.RegenAllCurved();
            _viewport.SetView(_view);
            _viewport.ZoomFit();

            var hiddenLines = new HiddenLines(new devDept.Eyeshot.HiddenLinesViewSettings(_viewport) { KeepHiddenSegments = true });
            hiddenLines.settings.KeepHiddenSegments = true;
            // The job must finish before GetLines, because GetLines reads its results through the
            // settings object.
            _viewport.DoWork(hiddenLines);
            hiddenLines.GetLines(_viewport, out edges, out hiddenEdges);
        }
    }
}
