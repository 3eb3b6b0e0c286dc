/*
 * Wraps a TransferProtocol instance behind async methods and passes its events on to the app
 * through the Prism event aggregator. RAM-object reads, file reads and user connections each store
 * a TaskCompletionSource in a field, start the protocol operation and await that source. The
 * matching protocol event handler later sets a result on the source or cancels it. Separately,
 * each advertising packet refreshes a mutex-guarded list of operators in range, and a timer
 * started in the constructor drops operators not seen recently and publishes a range-timeout event
 * for each one.
 */
using Microsoft.Maui.Controls;
using LorviVio.Events;
using LorviVio.Firmware.Enums;
using LorviVio.Infrastructure;
using LorviVio.Interfaces;
using LorviVio.Models;
using Plugin.Fingerprint.Abstractions;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using LorviVio.Utilities;

using LorviVio.Infrastructure.TransferProtocolTypes;

namespace LorviVio.Services
{
    public class TransferService : ITransferService
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// The service creates this protocol instance itself and subscribes to its events in the
        /// constructor.
        /// </summary>
        private readonly TransferProtocol _transferProtocol = new TransferProtocol();
        private readonly INotificationFlagService _notificationFlagService;
        private readonly ILoggerService _loggerService;

        /// <summary>
        /// Interval, in seconds, at which the in-range timer is built to run InRangeTimeoutHandler.
        /// </summary>
        private const int CONNECTION_TIMER_INTERVAL_S = 2;
        /// <summary>
        /// Age in seconds at which an operator counts as out of range. An operator last seen at t=0
        /// is still kept at t=6 and is dropped at t=8, since the check is greater-than-or-equal.
        /// </summary>
        private const int CONNECTION_TIMER_REFRESH_INTERVAL_S = 8;

        private TimerWithCancellation _inRangeTimeoutTimer;
        /// <summary>
        /// Replaced with a new list on each update instead of being edited in place. Every read and
        /// swap happens while _inRangeOperatorsMutex is held.
        /// </summary>
        private List<InRangeOperator> _inRangeOperators = new List<InRangeOperator>();
        private readonly Mutex _inRangeOperatorsMutex = new Mutex();

        /// <summary>
        /// Each of these three sources holds the pending request of its kind. A new request
        /// overwrites the field, so a completion event always goes to the most recent request.
        /// </summary>
        private TaskCompletionSource<RamFileReadCompletedEventArgs> _taskCompletionSource;
        private TaskCompletionSource<ConnectionEventArgs> _connectionTcs;
        private TaskCompletionSource<FileReadCompletedEventArgs> _fileReadTaskCompletionSource;

        public TransferService(IEventAggregator eventAggregator, INotificationFlagService notificationFlagService,
            ILoggerService loggerService)
        {
            _eventAggregator = eventAggregator;
            _notificationFlagService = notificationFlagService;
            _loggerService = loggerService;

            // The request methods depend on these handlers to finish their tasks, so the handlers
            // are attached before any request can be made.
            _transferProtocol.CommandExecuted += _transferProtocol_CommandExecuted;
            _transferProtocol.ConnectAndAuthenticateEvent += _transferProtocol_ConnectAndAuthenticateEvent;
            _transferProtocol.DevicesCleared += _transferProtocol_DevicesCleared;
            _transferProtocol.LogsPacketReceived += _transferProtocol_LogsPacketReceived;
            _transferProtocol.OperatorAdvertised += _transferProtocol_OperatorAdvertised;
            _transferProtocol.OperatorDisconnected += _transferProtocol_OperatorDisconnected;
            _transferProtocol.OperatorDiscovered += _transferProtocol_OperatorDiscovered;
            _transferProtocol.ProgressUpdate += _transferProtocol_ProgressUpdate;
            _transferProtocol.ReadFileCompleted += _transferProtocol_ReadFileCompleted;
            _transferProtocol.ReadRamObjectCompleted += _transferProtocol_ReadRamObjectCompleted;
            _transferProtocol.UrcReceived += _transferProtocol_UrcReceived;
            _transferProtocol.ScanTimeOut += _transferProtocol_ScanTimeOut;
            _transferProtocol.TransactionFailed += _transferProtocol_TransactionFailed;
            _transferProtocol.RemoteAdvertisingPacket += _transferProtocol_RemoteAdvertisingPacket;

            // The timer gets the 2-second interval and InRangeTimeoutHandler, and is started
            // straight away, so range tracking runs for the whole life of the service.
            _inRangeTimeoutTimer = new TimerWithCancellation(TimeSpan.FromSeconds(CONNECTION_TIMER_INTERVAL_S),
                InRangeTimeoutHandler, true);
            _inRangeTimeoutTimer.Start();
        }

        private void InRangeTimeoutHandler()
        {
            // Waits up to 1.5 s for the lock. If the lock isn't taken, this tick does nothing and
            // a later tick tries again.
            if (!_inRangeOperatorsMutex.WaitOne(1500))
                return;

            bool mutexReleased = false;
            try
            {
                List<InRangeOperator> localInRangeOperators = _inRangeOperators.ToList();
                List<Guid> timedOutOperators = new List<Guid>();
                // The query runs over the current list while the lock is held. Removals go to the
                // copy, so this enumeration is not disturbed.
                IEnumerable<InRangeOperator> timedOutList = _inRangeOperators.Where(existingOperator =>
                    (DateTime.Now - existingOperator.LastSeen).TotalSeconds >=
                    CONNECTION_TIMER_REFRESH_INTERVAL_S);
                foreach (InRangeOperator timedOutOperator in timedOutList)
                {
                    timedOutOperators.Add(timedOutOperator.OperatorGuid);
                    localInRangeOperators.Remove(timedOutOperator);
                }

                _inRangeOperators = localInRangeOperators;
                // The lock is released before publishing. Subscribers then run without it, and
                // ProcessDetectedOperators is not blocked while they run.
                _inRangeOperatorsMutex.ReleaseMutex();
                mutexReleased = true;

                foreach (Guid timedOutOperator in timedOutOperators)
                {
                    _eventAggregator.GetEvent<OperatorRangeTimeoutEvent>().Publish(new OperatorRangeTimeoutModel
                        { OperatorGuid = timedOutOperator });
                }
            }
            catch (Exception ex)
            {
                _loggerService.LogException("TransferService.InRangeTimeoutHandler", ex);
                // The flag stops a second release when the exception came from publishing, after
                // the lock had already been let go.
                if (!mutexReleased)
                    _inRangeOperatorsMutex.ReleaseMutex();
            }
        }

        private void ProcessDetectedOperators(RemoteAdvertisingPacket remoteAdvertisingPacket)
        {
            if (remoteAdvertisingPacket?.Packet == null)
                return;

            // Same 1.5 s limit. If the lock can't be taken, the packet is dropped, and the
            // operator is refreshed only by a later packet.
            if (!_inRangeOperatorsMutex.WaitOne(1500))
                return;

            try
            {
                List<InRangeOperator> localInRangeOperators = _inRangeOperators.ToList();
                // ToList copies references, so the found entry is the same object that the current
                // list holds.
                InRangeOperator existingOperator = localInRangeOperators.FirstOrDefault(x =>
                    x.OperatorGuid == remoteAdvertisingPacket.OperatorUuid);
                if (existingOperator == null)
                {
                    localInRangeOperators.Add(new InRangeOperator
                    {
                        OperatorGuid = remoteAdvertisingPacket.OperatorUuid, LastSeen = DateTime.Now
                    });
                }
                else
                {
                    // Moving LastSeen forward resets the 8-second window that
                    // InRangeTimeoutHandler checks.
                    existingOperator.LastSeen = DateTime.Now;
                }

                _inRangeOperators = localInRangeOperators;
            }
            catch (Exception ex)
            {
                _loggerService.LogException("TransferService.ProcessDetectedOperators", ex);
                return;
            }
            finally
            {
                // Releases the lock both after a normal update and on the logged-exception path.
                _inRangeOperatorsMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// As an async void event handler, it can't pass exceptions to the protocol, so they are
        /// caught and logged here.
        /// </summary>
        private async void _transferProtocol_RemoteAdvertisingPacket(object sender, RemoteAdvertisingPacket e)
        {
            try
            {
                if (e?.Packet == null)
                    return;

                // The in-range list is refreshed synchronously before the notification flags are
                // parsed asynchronously.
                ProcessDetectedOperators(e);

                await _notificationFlagService.ParseNotificationFlags(e);
            }
            catch (Exception ex)
            {
                _loggerService.LogException("TransferService._transferProtocol_RemoteAdvertisingPacket", ex);
            }
        }

        public async Task<RamFileReadCompletedEventArgs> RequestRamObject(LogicalAddressesEnum logicalAddressesEnum,
            int objectSize)
        {
            // The field is set before the request is sent, so the completion event finds this
            // source.
            _taskCompletionSource = new TaskCompletionSource<RamFileReadCompletedEventArgs>();
            _transferProtocol.RequestRamObject(logicalAddressesEnum, objectSize);

            // The await ends when ReadRamObjectCompleted supplies the protocol's result or when
            // TransactionFailed cancels the source.
            await _taskCompletionSource.Task;

            return _taskCompletionSource.Task.IsCanceled ? null : _taskCompletionSource.Task.Result;
        }

        public TRANSFER_PROTOCOL_RESULT StartScanningForOperators()
        {
            return _transferProtocol.StartScanningForOperators();
        }

        public TRANSFER_PROTOCOL_RESULT StopScanningForOperators()
        {
            return _transferProtocol.StopScanningForOperators();
        }

        public async Task<ConnectionEventArgs> Connect(string phoneNumber, OperatorModel operatorModel)
        {
            CONNECT_RESULT result =
                await _transferProtocol.ConnectAndAuthenticateAsUser(phoneNumber, operatorModel);

            // Only FAILED_TO_INITIALISE_CONNECTION returns at once, with CONNECT_FAIL. Any other
            // result waits until _transferProtocol_ConnectAndAuthenticateEvent settles
            // _connectionTcs.
            if (result != CONNECT_RESULT.FAILED_TO_INITIALISE_CONNECTION)
            {
                _connectionTcs = new TaskCompletionSource<ConnectionEventArgs>();
                await _connectionTcs.Task;
                return _connectionTcs.Task.IsCanceled ? null : _connectionTcs.Task.Result;
            }

            return new ConnectionEventArgs { ConnectionEvent = CONNECTION_EVENT.CONNECT_FAIL };
        }

        public async Task<ConnectionEventArgs> ConnectBleRemote(OperatorModel operatorModel)
        {
            // The BLE-remote path does not use _connectionTcs. The protocol's connection event is
            // wrapped and returned directly.
            CONNECTION_EVENT connectionResult = await _transferProtocol.ConnectBleRemote(operatorModel);

            return new ConnectionEventArgs { ConnectionEvent = connectionResult };
        }

        public void Disconnect()
        {
            _transferProtocol.DisconnectD5Async();
        }

        public async Task<byte[]> SendActivationPacket(OperatorModel operatorModel, byte[] packet,
            int timeoutMs = 500)
        {
            // The default 500 ms timeout is passed to the protocol unchanged.
            return await _transferProtocol.SendActivationPacket(operatorModel, packet, timeoutMs);
        }

        public async Task<FileReadCompletedEventArgs> ReadFile(LogicalAddressesEnum fileLogicalAddress, int fileSize)
        {
            _fileReadTaskCompletionSource = new TaskCompletionSource<FileReadCompletedEventArgs>();

            _transferProtocol.RequestFile(fileLogicalAddress, fileSize);

            // Only the ReadFileCompleted handler completes this source.
            return await _fileReadTaskCompletionSource.Task;
        }

        private void _transferProtocol_TransactionFailed(object sender, TransactionFailedEventArgs e)
        {
            // Only the RAM-object request is cancelled here. The null-conditional covers the case
            // where no RAM object has been requested yet.
            _taskCompletionSource?.TrySetCanceled();
        }

        private void _transferProtocol_ScanTimeOut(object sender, EventArgs e)
        {
            _eventAggregator.GetEvent<ScanTimeoutEvent>().Publish();
            // Scanning is restarted after each timeout, so operator discovery keeps running until
            // StopScanningForOperators is called.
            _transferProtocol.StartScanningForOperators();
        }

        private void _transferProtocol_UrcReceived(object sender, UrcEventArgs e)
        {
        }

        private void _transferProtocol_ReadRamObjectCompleted(object sender, RamFileReadCompletedEventArgs e)
        {
            // TrySetResult has no effect on a source that has already completed or been cancelled,
            // so late or repeated events are harmless.
            _taskCompletionSource.TrySetResult(e);
        }

        private void _transferProtocol_ReadFileCompleted(object sender, FileReadCompletedEventArgs e)
        {
            _fileReadTaskCompletionSource.TrySetResult(e);
        }

        private void _transferProtocol_ProgressUpdate(object sender, double e)
        {
        }

        private void _transferProtocol_OperatorDiscovered(object sender, OperatorModel e)
        {
            // Discovery and advertising both publish OperatorDiscoveredEvent, so subscribers see
            // both kinds of event as one stream.
            _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Publish(e);
        }

        private void _transferProtocol_OperatorDisconnected(object sender, OperatorModel e)
        {
        }

        private void _transferProtocol_OperatorAdvertised(object sender, OperatorModel e)
        {
            try
            {
                _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Publish(e);
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
                // After logging, the exception is rethrown so that it reaches the code raising the
                // protocol event.
                throw;
            }
        }

        private void _transferProtocol_LogsPacketReceived(object sender, EventArgs e)
        {
        }

        private void _transferProtocol_DevicesCleared(object sender, EventArgs e)
        {
        }

        private void _transferProtocol_ConnectAndAuthenticateEvent(object sender, ConnectionEventArgs e)
        {
            try
            {
                // CONNECT_PASS and CONNECT_NUMBER_NOT_IN_D5 complete the connection task with the
                // event args. Every other value cancels it, except CONNECT_PASS_BLE_REMOTE.
                switch (e.ConnectionEvent)
                {
                    case CONNECTION_EVENT.CONNECT_PASS:
                        _connectionTcs.TrySetResult(e);
                        break;
                    case CONNECTION_EVENT.CONNECT_NUMBER_NOT_IN_D5:
                        _connectionTcs.TrySetResult(e);
                        break;
                    case CONNECTION_EVENT.CONNECT_PERMANENT_NO_SPACE_CONNECTED_AS_SINGLE_SESSION:
                    case CONNECTION_EVENT.CONNECT_LCD_BUTTON_WAS_NOT_PRESSED:
                    case CONNECTION_EVENT.CONNECT_BUTTON_INFO_FROM_D5:
                    case CONNECTION_EVENT.CONNECT_LCD_CORRECT_BUTTON_PRESSED:
                    case CONNECTION_EVENT.CONNECT_LCD_INCORRECT_BUTTON_PRESSED:
                    case CONNECTION_EVENT.CONNECT_FAIL:
                    case CONNECTION_EVENT.CONNECT_LOCK_DOWN_NOT_FOUND:
                    case CONNECTION_EVENT.CONNECT_NO_RESPONSE_FROM_D5:
                    case CONNECTION_EVENT.CONNECT_FAIL_BLE_STACK_ERROR:
                        _connectionTcs.TrySetCanceled();
                        break;
                    // The task is left pending for this event, so a waiting Connect call keeps
                    // waiting for a later event.
                    case CONNECTION_EVENT.CONNECT_PASS_BLE_REMOTE:
                        break;
                    // Values not listed cancel the task, so any new connection outcome ends a
                    // waiting Connect call.
                    default:
                        _connectionTcs.TrySetCanceled();
                        break;
                }
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
            }
        }

        private void _transferProtocol_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {
        }
    }
}
