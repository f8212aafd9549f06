/*
 * Exposes a red region-of-interest tool's settings on top of RegionOfInterest. The properties keep
 * no state of their own. Each get and set forwards to the parameters object held in the base
 * class's parameters field, viewed as IRedRegionOfInterestParameters. The constructor creates that
 * object only when createParameters is true, and otherwise leaves the field as it finds it.
 */
using BeldeVia.Runtime;

namespace BeldeVia
{
  internal class RedRegionOfInterest : RegionOfInterest, IRedRegionOfInterest
  {
    internal RedRegionOfInterest(ILibraryAccess libraryAccess, ITool tool, bool createParameters = true)
      : base(libraryAccess, tool)
    {

      if (createParameters)
      {
        this.parameters = new RedRegionOfInterestParameters(libraryAccess, tool);
      }
    }

    /// <summary>
    /// Explicit implementation that hands interface callers the same parameters object the
    /// properties below forward to.
    /// </summary>
    IRedRegionOfInterestParameters IRedRegionOfInterest.Parameters
    {
      get { return Parameters; }
    }

    private IRedRegionOfInterestParameters Parameters
    {
      // The cast uses as, so when parameters is null or of another type this returns null and
      // every forwarding property throws NullReferenceException.
      get { return this.parameters as IRedRegionOfInterestParameters; }
    }

    /// <summary>
    /// A value set here is stored only in the parameters object, and reading it back returns
    /// whatever that object currently holds.
    /// </summary>
    public bool ExtractRegions
    {
      get
      {
        return Parameters.ExtractRegions;
      }
      set
      {
        Parameters.ExtractRegions = value;
      }
    }
    public string RegionFilter
    {
      get
      {
        return Parameters.RegionFilter;
      }
      set
      {
        Parameters.RegionFilter = value;
      }
    }

    public UnitsMode Units
    {
      get
      {
        return Parameters.Units;
      }
      set
      {
        Parameters.Units = value;
      }
    }

    public Point Border
    {
      get
      {
        return Parameters.Border;
      }
      set
      {
        Parameters.Border = value;
      }
    }

    public bool MaskRegions
    {
      get
      {
        return Parameters.MaskRegions;
      }
      set
      {
        Parameters.MaskRegions = value;
      }
    }

    public bool FailOnFilter
    {
      get
      {
        return Parameters.FailOnFilter;
      }
      set
      {
        Parameters.FailOnFilter = value;
      }
    }

    public string FailFilter
    {
      get
      {
        return Parameters.FailFilter;
      }
      set
      {
        Parameters.FailFilter = value;
      }
    }

    public bool RecycleMask
    {
      get
      {
        return Parameters.RecycleMask;
      }
      set
      {
        Parameters.RecycleMask = value;
      }
    }

    public bool InvertMask
    {
      get
      {
        return Parameters.InvertMask;
      }
      set
      {
        Parameters.InvertMask = value;
      }
    }

    public int GrowShrinkMask
    {
      get
      {
        return Parameters.GrowShrinkMask;
      }
      set
      {
        Parameters.GrowShrinkMask = value;
      }
    }
  }
}
