/*
 * Contract for the view that shows one screen's offset and bound lists, the selected segment, and
 * the Local Update and Apply switches.
 */
using System.Collections.Generic;

internal interface ISegmentView
{
    void SetStartOffsets(List<double> values);
    void SetEndOffsets(List<double> values);
    void SetLowerBounds(List<double> values);
    void SetUpperBounds(List<double> values);
    void SetLocalUpdateEnabled(bool enabled);
    void SetApplyEnabled(bool enabled);
    void SetSelectedSegment(WeatherProduct segment);
}
