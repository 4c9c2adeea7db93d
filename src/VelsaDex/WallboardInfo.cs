using System;
using System.Web;

namespace VelsaDex
{
    /// <summary>
    /// Only the display name and identifier are shared by built-in and custom layouts.
    /// </summary>
    public abstract class WallboardLayout
    {
      public string DisplayName;
      public string Id;
    }

    public class WallboardLayoutSystem : WallboardLayout
    {
      /// <summary>
      /// The type of the Html generator that renders this layout
      /// </summary>
      public Type HTMLGenerator;
      /// <summary>
      /// The type of the html template this layout uses
      /// </summary>
      public string HTMLId;
    }

    public class WallboardLayoutCustomHTML : WallboardLayout
    {
      public string HTMLFile;
      /// <summary>
      /// Custom HTML layouts count as non-static unless this is set explicitly.
      /// </summary>
      public bool StaticLayout = false;
    }
  
}
