/*
 * Declares map operations that return GeographicPoint values and expose an API key string.
 */
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core;

public interface IMapService
{

    string GOOGLE_API_KEY { get; }

    GeographicPoint GetLocation();

    GeographicPoint GetAddress(GeographicPoint location);
}
