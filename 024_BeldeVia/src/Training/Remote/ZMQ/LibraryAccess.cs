/*
 * Implements the training service's remote calls on top of the ZMQ transport inherited from the
 * base LibraryAccess. Account operations build a multi-frame Message by hand and pass it to
 * LoginRequest, which sends it on the dealer socket and turns the reply into either a normal
 * return or an exception. Every workspace, stream, tool, view and image operation is an explicit
 * ILibraryAccess member. Each one hands MakeRequest the current method's reflection object and an
 * argument array that follows its parameter list. Wait and GetStatus also pass their own request
 * deadline.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using BeldeVia;
using BeldeVia.Remote;
using BeldeVia.Remote.ZMQ;


namespace BeldeVia.Training.Remote.ZMQ
{
    /// <summary>
    /// Unlike the runtime variant, whose constructor fixes serverChanged to null and the ping retry
    /// count to 1, this constructor lets callers set both and forwards them to the base.
    /// </summary>
    public class LibraryAccess : BeldeVia.Remote.ZMQ.LibraryAccess, BeldeVia.Training.Remote.ILibraryAccess
    {
        /// <summary>
        /// Creates a reference to the Service that listens at the address specified by uri
        /// </summary>
        /// <param name="uri">URI of the Service that this library connects to</param>
        /// <param name="imageFactory">An instance of ImageFactory</param>
        /// <param name="firstConnectionTimeout">Time until connection to host is considered failed</param>
        /// <param name="firstConnectionTimeoutHandler">Function called when the initial connection times out</param>
        /// <param name="serverTimeout">Function called when the connection to the server is broken</param>
        /// <param name="serverBack">Function called when the connection to the server is regained</param>
        /// <param name="serverChanged">Function called when the connection to the server is regained with a different unique identifier</param>
        public LibraryAccess(
            string uri,
            BeldeVia.IImageFactory imageFactory,
            TimeSpan? firstConnectionTimeout = default(TimeSpan?),
            Action<string> firstConnectionTimeoutHandler = null,
            Action<string> serverTimeout = null,
            Action<string> serverBack = null,
            Action<string> serverChanged = null,
            int maxPingRetryBeforeTimeout = 1)
            : base(uri, imageFactory, firstConnectionTimeout, firstConnectionTimeoutHandler, serverTimeout, serverBack, serverChanged, maxPingRetryBeforeTimeout)
        {
        }

        /// <summary>
        /// Connect to the secure remote service
        /// </summary>
        /// <param name="user">Email address of the user</param>
        /// <param name="password">Password of the user</param>
        public void Login(string user, string password)
        {
            // Login sends seven frames: "Login", user, password, then the socket IDs of dealer,
            // streamDealer, imageDealer and ping, in that order.
            var channels = new List<string> { dealer.SocketID, streamDealer.SocketID, imageDealer.SocketID, ping.SocketID };

            // The using block disposes the request message whether LoginRequest returns or throws.
            using (var req = new BeldeVia.Remote.ZMQ.Message())
            {
                req.Messages.Append("Login");
                req.Messages.Append(user);
                req.Messages.Append(password);
                foreach (var c in channels)
                    req.Messages.Append(c);

                LoginRequest(req);
            }
        }

        /// <summary>
        /// Disconnect from the service
        /// </summary>
        public void Logout()
        {
            // A single command frame with no user or password.
            using (var req = new BeldeVia.Remote.ZMQ.Message())
            {
                req.Messages.Append("Logout");

                LoginRequest(req);
            }
        }

        /// <summary>
        /// Create a new user with the given email and password. The user will not be logged in.
        /// </summary>
        /// <param name="user">Email address of the new user</param>
        /// <param name="password">Password of the new user</param>
        public void CreateUser(string user, string password)
        {
            // Three frames: command, user, password. Unlike Login, no socket IDs are sent.
            using (var req = new BeldeVia.Remote.ZMQ.Message())
            {
                req.Messages.Append("CreateUser");
                req.Messages.Append(user);
                req.Messages.Append(password);

                LoginRequest(req);
            }
        }

        /// <summary>
        /// Start password recovery procedure
        /// </summary>
        /// <param name="user">Email address that will recieve the password instructions</param>
        public void ForgotPassword(string user)
        {
            // Two frames: command and user.
            using (var req = new BeldeVia.Remote.ZMQ.Message())
            {
                req.Messages.Append("ForgotPassword");
                req.Messages.Append(user);

                LoginRequest(req);
            }
        }

        /// <summary>
        /// Change a user's password
        /// </summary>
        /// <param name="user">Email address of the user</param>
        /// <param name="currentPassword">Current password of the user</param>
        /// <param name="newPassword">New password of the user</param>
        public void ChangePassword(string user, string currentPassword, string newPassword)
        {
            // Four frames in this order: command, user, current password, new password.
            using (var req = new BeldeVia.Remote.ZMQ.Message())
            {
                req.Messages.Append("ChangePassword");
                req.Messages.Append(user);
                req.Messages.Append(currentPassword);
                req.Messages.Append(newPassword);

                LoginRequest(req);
            }
        }

        /// <summary>
        /// Does the current service uses caching mecanism (always caching).
        /// </summary>
        public virtual bool UseCaching
        {
            get
            {
                // Fixed at true here; because the property is virtual, a derived class can return
                // another value.
                return true;
            }
        }

        /// <summary>
        /// Sends a prepared account request on the dealer socket and decodes the reply. If the
        /// first reply frame is "Success", the method returns. Otherwise the second frame is either
        /// plain error text, thrown as RemoteException, or an "exception:" marker with a .NET type
        /// name, in which case a third frame carries the message.
        /// </summary>
        private void LoginRequest(BeldeVia.Remote.ZMQ.Message message)
        {
            using (var resp = new BeldeVia.Remote.ZMQ.Message())
            {
                // res stays false when SendAndWait throws TerminatingException or SocketException,
                // so those failures surface as the same TimeoutException as a request that got no
                // answer.
                bool res = false;
                try
                {
                    res = dealer.SendAndWait(message, resp);
                }
                catch (NetMQ.TerminatingException) { }
                catch (System.Net.Sockets.SocketException) { }
                    
                if (!res)
                    throw new TimeoutException(BeldeVia.Resources.UserManagerRsx.AConnectionCouldNotBeEstablishedWithTheHostPlease);

                var rspn = resp.Messages.Pop().ConvertToString();

                // Exact, case-sensitive comparison, so any other first frame is handled as a
                // failure.
                if (rspn == "Success")
                    return;

                var exception = resp.Messages.Pop().ConvertToString();

                // unpack .NET exception if there is one! (the exception string starts with "exception:")
                if (exception.StartsWith("exception", StringComparison.Ordinal))
                {
                    // Substring(10) removes the ten-character "exception:" prefix, so
                    // "exception:System.ArgumentException" yields "System.ArgumentException".
                    // Type.GetType returns null for a name it cannot resolve, and that case leads
                    // to the RemoteException below.
                    var type = Type.GetType(exception.Substring(10));
                    var msg = resp.Messages.Pop().ConvertToString();

                    // Only concrete subtypes of System.Exception are created, with the third frame
                    // as their message. A null or unsuitable type falls through, and the message
                    // is kept in a RemoteException.
                    if (type != null && typeof(System.Exception).IsAssignableFrom(type) && !type.IsAbstract)
                        throw (System.Exception)Activator.CreateInstance(type, msg); // this creates an exception of the correct type with this string as message

                    throw new BeldeVia.Remote.RemoteException(msg); // alternatively, can't create this type of exception
                }

                // Error text without the "exception" prefix becomes the RemoteException message
                // unchanged.
                throw new BeldeVia.Remote.RemoteException(exception);
            }
        }

        /// <summary>
        /// Like every explicit member below, this passes MethodInfo.GetCurrentMethod() and an
        /// object array whose entries follow the parameter declaration order. Value types such as
        /// autoSave are boxed into the array.
        /// </summary>
        void ILibraryAccess.SaveWorkspace(string workspace, bool autoSave)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, autoSave });
        }

        /// <summary>
        /// One-element array, in the same form as the other single-workspace calls such as
        /// SaveNewVersion and CreateWorkspace.
        /// </summary>
        void ILibraryAccess.DeleteWorkspace(string workspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }
        
        
        /// <summary>
        /// The source name comes first and the new name second, matching the parameter order.
        /// </summary>
        void ILibraryAccess.CloneWorkspace(string workspace, string newName)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, newName });
        }
        
        void ILibraryAccess.RenameWorkspace(string workspace, string newName)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, newName });
        }

        void ILibraryAccess.SaveNewVersion(string workspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }

        void ILibraryAccess.DeleteCurrentVersion(string workspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }


        /// <summary>
        /// The int version is boxed into the array next to the workspace name.
        /// </summary>
        void ILibraryAccess.SwitchVersion(string workspace, int version)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, version }); 
        }

        /// <summary>
        /// This overload adds discardAutoSave, unlike the runtime CloseWorkspace, which takes only
        /// the workspace name.
        /// </summary>
        void ILibraryAccess.CloseWorkspace(string workspace, bool discardAutoSave)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, discardAutoSave });
        }

        /// <summary>
        /// The MakeRequest result is cast directly to Stream. A null result passes through the
        /// cast, and a result of another type throws InvalidCastException here.
        /// </summary>
        Stream ILibraryAccess.ExportWorkspaceToMemory(string workspace, bool withImages)
        {
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, withImages });
        }

        Stream ILibraryAccess.ExportRuntimeWorkspaceToMemory(string workspace)
        {
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }

        /// <summary>
        /// The Stream argument goes into the array as an object reference, next to the three string
        /// names.
        /// </summary>
        void ILibraryAccess.ImportToolFromMemory(string workspace, string streamName, string tool, Stream stream)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, streamName, tool, stream });
        }

        /// <summary>
        /// The returned object is cast to Stream in the same way as the export calls above.
        /// </summary>
        Stream ILibraryAccess.ExportToolToMemory(string workspace, string stream, string tool)
        {
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        void ILibraryAccess.AddStream(string workspace, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, name });
        }

        void ILibraryAccess.RenameStream(string workspace, string stream, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, name });
        }

        void ILibraryAccess.CloneStream(string workspace, string stream, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, name });
        }

        /// <summary>
        /// targetWorkspace is the last entry, after the source workspace and stream names.
        /// </summary>
        void ILibraryAccess.MoveStream(string workspace, string stream, string targetWorkspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, targetWorkspace });
        }

        void ILibraryAccess.RemoveStream(string workspace, string stream)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream });
        }

        /// <summary>
        /// Five strings in declaration order: workspace, stream, tool, parent, type.
        /// </summary>
        void ILibraryAccess.AddTool(string workspace, string stream, string tool, string parent, string type)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, parent, type });
        }

        void ILibraryAccess.RemoveTool(string workspace, string stream, string tool)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        void ILibraryAccess.MoveTool(string workspace, string stream, string tool, string parent)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, parent });
        }

        void ILibraryAccess.CloneTool(string workspace, string stream, string tool, string cloneName)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, cloneName });
        }

        void ILibraryAccess.RenameTool(string workspace, string stream, string tool, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, name });
        }

        void ILibraryAccess.UpdateParameters(string workspace, string stream, string tool)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        /// <summary>
        /// The reply is cast to string; a null result comes back as null.
        /// </summary>
        string ILibraryAccess.ExecCommand(string workspace, string stream, string tool, string command, string arguments)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, command, arguments });
        }

        /// <summary>
        /// filter and gpuList are passed as plain strings after the three names that locate the
        /// tool.
        /// </summary>
        void ILibraryAccess.ProcessDatabase(string workspace, string stream, string tool, string filter, string gpuList)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, gpuList });
        }

        void ILibraryAccess.UpdateDatabase(string workspace, string stream, string tool, string filter)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter });
        }

        void ILibraryAccess.RedLabelViews(string workspace, string stream, string tool, string filter, string className)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, className });
        }

        /// <summary>
        /// The bool ascend is boxed as the sixth entry, after filters and sort.
        /// </summary>
        string ILibraryAccess.ListDatabase(string workspace, string stream, string tool, string filters, string sort, bool ascend)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filters, sort, ascend });
        }

        string ILibraryAccess.GetDatabaseSummary(string workspace, string stream, string tool, string options)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, options });
        }

        /// <summary>
        /// gpus is passed as a string after the tool's three names.
        /// </summary>
        void ILibraryAccess.Train(string workspace, string stream, string tool, string gpus)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, gpus });
        }

        void ILibraryAccess.Interrupt(string workspace, string stream, string tool)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        void ILibraryAccess.Wait(string workspace, string stream, string tool, uint timeout)
        {
            // The deadline grows with timeout. The TimeSpan(days, hours, minutes, seconds)
            // overload gives 10 × timeout seconds, so timeout 3 allows 30 seconds. The uint is
            // also sent unchanged as the fourth argument.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, timeout }, new TimeSpan(0, 0, 0, 10 * (int)timeout));
        }

        string ILibraryAccess.GetStatus(string workspace, string stream, string tool)
        {
            // TimeSpan(0, 0, 600) takes hours, minutes and seconds, so this is a fixed deadline of
            // 600 seconds (10 minutes). The only other call here that sets its own deadline is
            // Wait.
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool }, new TimeSpan(0, 0, 600));
        }

        void ILibraryAccess.Reset(string workspace, string stream, string tool)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        /// <summary>
        /// The int what is boxed as the fifth entry, after filter.
        /// </summary>
        void ILibraryAccess.ClearViews(string workspace, string stream, string tool, string filter, int what)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, what });
        }

        void ILibraryAccess.AcceptViews(string workspace, string stream, string tool, string filter)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter });
        }

        /// <summary>
        /// The int train is boxed after filter, in the same position as what in ClearViews.
        /// </summary>
        void ILibraryAccess.SetViewTrain(string workspace, string stream, string tool, string filter, int train)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, train });
        }

        void ILibraryAccess.SetViewGroup(string workspace, string stream, string tool, string filter, string group)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, group });
        }

        /// <summary>
        /// Ten entries in parameter order: view, index and name follow the tool's three names, then
        /// posx, posy, angle and size as boxed doubles.
        /// </summary>
        void ILibraryAccess.BlueSetFeature(string workspace, string stream, string tool, string view, int index, string name, double posx, double posy, double angle, double size)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, index, name, posx, posy, angle, size });
        }

        /// <summary>
        /// labeled comes before index here, the same layout as RedRemoveRegion.
        /// </summary>
        void ILibraryAccess.BlueRemoveFeature(string workspace, string stream, string tool, string view, bool labeled, int index)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, labeled, index });
        }

        void ILibraryAccess.BlueAddModel(string workspace, string stream, string tool, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, name });
        }

        /// <summary>
        /// model_name identifies the existing model and name is the new one, in that order.
        /// </summary>
        void ILibraryAccess.BlueRenameModel(string workspace, string stream, string tool, string model_name, string name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, name });
        }

        void ILibraryAccess.BlueRemoveModel(string workspace, string stream, string tool, string model_name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name });
        }

        /// <summary>
        /// Returns the reply as a string.
        /// </summary>
        string ILibraryAccess.BlueListModels(string workspace, string stream, string tool)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        void ILibraryAccess.ModelAddNode(string workspace, string stream, string tool, string model_name)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name });
        }

        /// <summary>
        /// The int index follows model_name in the array.
        /// </summary>
        void ILibraryAccess.ModelRemoveNode(string workspace, string stream, string tool, string model_name, int index)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name, index });
        }

        string ILibraryAccess.ModelListNodes(string workspace, string stream, string tool, string model_name)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, model_name });
        }

        /// <summary>
        /// The bool extractFromFilename is the last entry, after filter and tag.
        /// </summary>
        void ILibraryAccess.GreenTagViews(string workspace, string stream, string tool, string filter, string tag, bool extractFromFilename)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, tag, extractFromFilename });
        }

        void ILibraryAccess.RemoveImages(string workspace, string stream, string tool, string filter)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter });
        }

        /// <summary>
        /// The uint mode is boxed after prefix.
        /// </summary>
        void ILibraryAccess.RenameImages(string workspace, string stream, string tool, string filter, string prefix, uint mode)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, prefix, mode });
        }

        /// <summary>
        /// The options string follows view, and the reply is cast to string.
        /// </summary>
        string ILibraryAccess.GetMarking(string workspace, string stream, string tool, string view, string options)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, options });
        }

        string ILibraryAccess.RoiPreview(string workspace, string stream, string tool, string view)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view });
        }


        /// <summary>
        /// One-element array holding the workspace name.
        /// </summary>
        void ILibraryAccess.CreateWorkspace(string workspace)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }

        /// <summary>
        /// recoverFromAutoSave is boxed after the workspace name.
        /// </summary>
        void ILibraryAccess.OpenWorkspace(string name, bool recoverFromAutoSave)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { name, recoverFromAutoSave });
        }

        /// <summary>
        /// The Stream goes into the array next to the workspace name, as in the runtime
        /// OpenWorkspaceFromMemory.
        /// </summary>
        void ILibraryAccess.ImportWorkspaceFromMemory(string workspace, Stream stream)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream });
        }


        /// <summary>
        /// The IImage regions object is passed as is, as the last entry after class_name.
        /// </summary>
        void ILibraryAccess.RedSetRegionImage(string workspace, string stream, string tool, string view, string class_name, BeldeVia.IImage regions)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name, regions });
        }

        /// <summary>
        /// The mask image follows filter, so it applies to the views the filter selects, not to a
        /// single view name.
        /// </summary>
        void ILibraryAccess.ViewSetMask(string workspace, string stream, string tool, string filter, BeldeVia.IImage mask)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filter, mask });
        }

        /// <summary>
        /// The reply is cast to BeldeVia.IImage; a null result passes through.
        /// </summary>
        BeldeVia.IImage ILibraryAccess.ViewGetMask(string workspace, string stream, string tool, string view)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view });
        }

        BeldeVia.IImage ILibraryAccess.RedGetRegionImage(string workspace, string stream, string tool, string view, string class_name)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name });
        }

        /// <summary>
        /// outer is a single point list and inners a list of point lists. Both are placed in the
        /// array as they are, after class_name.
        /// </summary>
        void ILibraryAccess.RedAddRegion(string workspace, string stream, string tool, string view, string class_name, List<Point> outer, List<List<Point>> inners)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, class_name, outer, inners });
        }

        void ILibraryAccess.RedRemoveRegion(string workspace, string stream, string tool, string view, bool labeled, int index)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, labeled, index });
        }

        /// <summary>
        /// Takes only the tool's three names and returns an IImage from the cast.
        /// </summary>
        BeldeVia.IImage ILibraryAccess.RoiGetMask(string workspace, string stream, string tool)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        /// <summary>
        /// Takes an in-memory IImage plus a file name and returns the reply as a string.
        /// </summary>
        string ILibraryAccess.StreamAddImage(string workspace, string stream, BeldeVia.IImage image, string fileName)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, image, fileName });
        }

        /// <summary>
        /// Unlike StreamAddImage, the image arrives as an encoded data Stream rather than an
        /// IImage.
        /// </summary>
        string ILibraryAccess.StreamAddEncodedImage(string workspace, string stream, Stream imageData, string fileName)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, imageData, fileName });
        }

        /// <summary>
        /// The uint width is boxed after the image name.
        /// </summary>
        BeldeVia.IImage ILibraryAccess.StreamGetImage(string workspace, string stream, string name, uint width)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, name, width });
        }

        BeldeVia.IImage ILibraryAccess.ToolGetImage(string workspace, string stream, string tool, string view, uint width)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, width });
        }

        /// <summary>
        /// width comes before options, which is the last entry.
        /// </summary>
        BeldeVia.IImage ILibraryAccess.ToolGetOverlay(string workspace, string stream, string tool, string view, uint width, string options)
        {
            return (BeldeVia.IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, view, width, options });
        }

        /// <summary>
        /// The six doubles go in the order m00, m10, m01, m11, m02, m12, grouped by their second
        /// digit. Keep the array in this order if the parameters change.
        /// </summary>
        void ILibraryAccess.MarkingAddView(string workspace, string stream, string tool, string filename, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, filename, width, height, m00, m10, m01, m11, m02, m12 });
        }
    }
}
