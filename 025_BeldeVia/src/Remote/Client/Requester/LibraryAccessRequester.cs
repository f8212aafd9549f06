using BeldeVia.Logging;
using BeldeVia.Remote.Socket;
using BeldeVia.Remote.Requester;
using BeldeVia.Training;
using TrainingResources = BeldeVia.Training.Resources;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Stream;
using BeldeVia.Remote.CustomPropertiesSerialization;

namespace BeldeVia.Remote.Client.Requester
{
  internal class LibraryAccessRequester : ILibraryAccessRequester
  {
    private static Cognex.Diagnostics.Logging.ILogger _logger = RalteFenLogManager.GetLogger<LibraryAccessRequester>();

    protected IBiDirectionalSocket dealer;
    protected IBiDirectionalSocket streamDealer;
    protected IBiDirectionalSocket imageDealer;
    protected IImageFactory imageFactory;
    protected IOutgoingStreamService streamService;
    protected IStreamRequester streamRequester;

    protected IImageSerializationContextFactory imageSerializationFactory = new BlockImageContextFactory();

    internal LibraryAccessRequester(IBiDirectionalSocket dealer, IBiDirectionalSocket streamDealer, IBiDirectionalSocket imageDealer, IStreamRequester streamRequester, IOutgoingStreamService streamService, IImageFactory imageFactory)
    {
      this.dealer = dealer;
      this.streamDealer = streamDealer;
      this.imageDealer = imageDealer;
      this.imageFactory = imageFactory;
      this.streamRequester = streamRequester;
      this.streamService = streamService;
    }
  }
}
