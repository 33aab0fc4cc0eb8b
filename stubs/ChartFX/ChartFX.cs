// Stands in for the ChartFX charting library's namespace, which Skin/Skin.cs imports but never uses.
namespace ChartFX.WinForms { }
