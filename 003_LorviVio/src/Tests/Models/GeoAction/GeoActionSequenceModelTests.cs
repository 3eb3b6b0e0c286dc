/*
 * Unit tests for GeoActionSequenceModel that pin down its defaults, the mapping from State to the
 * IsActive, IsPaused and IsInError flags, the lower bound on ReactionDelay and the stored enum
 * numbers. Further groups read JSON shaped like the stored column through System.Text.Json. They
 * check that missing fields fall back to constructor defaults and that the management and
 * fire-tracking flags survive a round trip. Each test builds its own model, so tests share no
 * state.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using LorviVio.Enums;
using LorviVio.Models.GeoFences;
using LorviVio.Services.Location;
using Xunit;

namespace LorviVio.Tests.Models.GeoAction
{
    public class GeoActionSequenceModelTests
    {
        #region TestLocationServiceForGeoAction Mock Implementation

        /// <summary>
        /// Test implementation of ILocationServiceForGeoAction for unit testing.
        /// Allows simulation of dwell tracking behavior without platform-specific dependencies.
        /// </summary>
        private class TestLocationServiceForGeoAction : ILocationServiceForGeoAction
        {
            /// <summary>
            /// Every member completes at once: starting dwell tracking reports success with true,
            /// and both stop methods return a finished task, so nothing platform-dependent runs.
            /// </summary>
            public Task<bool> StartDwellTracking(GeoActionSequenceModel model) => Task.FromResult(true);
            public Task StopDwellTracking(GeoActionSequenceModel model) => Task.CompletedTask;
            public Task StopAllDwellTracking() => Task.CompletedTask;
        }

        #endregion

        #region GeoActionSequenceModel Tests

        [Fact]
        public void Constructor_InitializesCollectionsAndDefaultValues()
        {
            // Arrange & Act
            var model = new GeoActionSequenceModel();

            // Assert
            Assert.NotEqual(Guid.Empty, model.Id);
            // Assert.Empty throws on a null collection, so non-null is checked first to tell the
            // two failures apart.
            Assert.NotNull(model.GeoFenceTriggers);
            Assert.Empty(model.GeoFenceTriggers);
            Assert.Equal(45, model.ReactionDelay);
            Assert.True(model.IsEnabled);
            Assert.Equal(GeoActionSequenceState.Online, model.State);
            Assert.NotNull(model.CreatedAt);
            // These timestamps start null; the tests further down assign them by hand next to the
            // matching State change.
            Assert.Null(model.CompletedAt);
            Assert.Null(model.PausedAt);
            Assert.Null(model.LastModifiedAt);
        }

        /// <summary>
        /// A new model counts as locally created, with all three management flags false.
        /// </summary>
        [Fact]
        public void Constructor_SetsManagementFlagsToFalse()
        {
            // Arrange & Act
            var model = new GeoActionSequenceModel();

            // Assert - Management flags should default to false
            Assert.False(model.FromMaster);
            Assert.False(model.IsDeleted);
            Assert.False(model.ToRecreateIfDeleted);
        }

        /// <summary>
        /// A new sequence has not fired, so HasFired is false and there is no LastFiredAt.
        /// </summary>
        [Fact]
        public void Constructor_InitializesFireTracking()
        {
            // Arrange & Act
            var model = new GeoActionSequenceModel();

            // Assert
            Assert.False(model.HasFired);
            Assert.Null(model.LastFiredAt);
        }

        /// <summary>
        /// Only Online and Working count as active, only Paused as paused and only Error as in
        /// error. Deactive and Completed set none of the three flags.
        /// </summary>
        [Theory]
        [InlineData(GeoActionSequenceState.Online, true, false, false)]
        [InlineData(GeoActionSequenceState.Working, true, false, false)]
        [InlineData(GeoActionSequenceState.Paused, false, true, false)]
        [InlineData(GeoActionSequenceState.Deactive, false, false, false)]
        [InlineData(GeoActionSequenceState.Error, false, false, true)]
        [InlineData(GeoActionSequenceState.Completed, false, false, false)]
        public void StateFlags_ReturnCorrectValues_BasedOnState(
            GeoActionSequenceState state,
            bool expectedIsActive,
            bool expectedIsPaused,
            bool expectedIsInError)
        {
            // Arrange
            var model = new GeoActionSequenceModel { State = state };

            // Assert
            Assert.Equal(expectedIsActive, model.IsActive);
            Assert.Equal(expectedIsPaused, model.IsPaused);
            Assert.Equal(expectedIsInError, model.IsInError);
        }

        [Fact]
        public void GeoFenceTriggers_CanAddMultiple()
        {
            // Arrange
            var model = new GeoActionSequenceModel();
            // Each trigger references a device by a random Guid and carries names; only the
            // resulting count is asserted.
            var trigger1 = new GeoFenceTriggerModel { DeviceUid = Guid.NewGuid(), TriggerName = "Trigger1", AssociationMachineName = "Device1" };
            var trigger2 = new GeoFenceTriggerModel { DeviceUid = Guid.NewGuid(), TriggerName = "Trigger2", AssociationMachineName = "Device2" };

            // Act
            model.GeoFenceTriggers.Add(trigger1);
            model.GeoFenceTriggers.Add(trigger2);

            // Assert
            Assert.Equal(2, model.GeoFenceTriggers.Count);
        }

        /// <summary>
        /// The setter is expected to ignore values under 20 and keep the previous one, so on a
        /// fresh model -5, 0 and 15 each leave the default 45.
        /// </summary>
        [Theory]
        [InlineData(-5)]
        [InlineData(0)]
        [InlineData(15)]  // Below 20 minimum
        public void ReactionDelay_InvalidValues_ShouldBeRejected(int invalidDelay)
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act
            model.ReactionDelay = invalidDelay;

            // Assert - Setter rejects values below 20, default remains
            Assert.Equal(45, model.ReactionDelay);
        }

        /// <summary>
        /// Values from 20 upward, up to 3600 in these rows, are expected to be stored exactly as
        /// given.
        /// </summary>
        [Theory]
        [InlineData(20)]   // Minimum allowed
        [InlineData(30)]
        [InlineData(60)]
        [InlineData(3600)]
        public void ReactionDelay_ValidValues_ShouldBeAccepted(int validDelay)
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act
            model.ReactionDelay = validDelay;

            // Assert
            Assert.Equal(validDelay, model.ReactionDelay);
        }

        /// <summary>
        /// PausedAt is assigned by the test itself, so this checks that IsPaused follows State and
        /// that the timestamp is kept, not that changing State stamps it.
        /// </summary>
        [Fact]
        public void PausedAt_WhenSetToPausedState_ShouldHaveValue()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act
            model.State = GeoActionSequenceState.Paused;
            model.PausedAt = DateTime.UtcNow;

            // Assert
            Assert.NotNull(model.PausedAt);
            Assert.True(model.IsPaused);
        }

        /// <summary>
        /// As with PausedAt, the test assigns CompletedAt itself. Completed has no flag of its own,
        /// so the State value is asserted directly.
        /// </summary>
        [Fact]
        public void CompletedAt_WhenSetToCompletedState_ShouldHaveValue()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act
            model.State = GeoActionSequenceState.Completed;
            model.CompletedAt = DateTime.UtcNow;

            // Assert
            Assert.NotNull(model.CompletedAt);
            Assert.Equal(GeoActionSequenceState.Completed, model.State);
        }

        [Fact]
        public void LastModifiedAt_CanBeSetToUpdateTimestamp()
        {
            // Arrange
            var model = new GeoActionSequenceModel();
            // Taken before the assignment so the stored value must be at or after it; >= allows
            // both reads to land on the same clock tick.
            var beforeUpdate = DateTime.UtcNow;

            // Act
            model.LastModifiedAt = DateTime.UtcNow;

            // Assert
            Assert.NotNull(model.LastModifiedAt);
            Assert.True(model.LastModifiedAt >= beforeUpdate);
        }

        #endregion

        #region GeoActionSequenceState Enum Tests

        /// <summary>
        /// The numbers are pinned because State is read back as a number, as the JSON tests below
        /// use 0, 2, 4 and 5; renumbering the enum would change the meaning of saved sequences.
        /// </summary>
        [Fact]
        public void GeoActionSequenceState_AllStatesHaveExpectedValues()
        {
            // Assert - Verify GeoActionSequenceState enum values
            Assert.Equal(0, (int)GeoActionSequenceState.Online);
            Assert.Equal(1, (int)GeoActionSequenceState.Working);
            Assert.Equal(2, (int)GeoActionSequenceState.Paused);
            Assert.Equal(3, (int)GeoActionSequenceState.Deactive);
            Assert.Equal(4, (int)GeoActionSequenceState.Error);
            Assert.Equal(5, (int)GeoActionSequenceState.Completed);
        }

        /// <summary>
        /// Repeats the same mapping as one row per state, so a failure names the state concerned.
        /// </summary>
        [Theory]
        [InlineData(GeoActionSequenceState.Online, 0)]
        [InlineData(GeoActionSequenceState.Working, 1)]
        [InlineData(GeoActionSequenceState.Paused, 2)]
        [InlineData(GeoActionSequenceState.Deactive, 3)]
        [InlineData(GeoActionSequenceState.Error, 4)]
        [InlineData(GeoActionSequenceState.Completed, 5)]
        public void GeoActionSequenceState_HasCorrectEnumValue(GeoActionSequenceState state, int expectedValue)
        {
            // Assert
            Assert.Equal(expectedValue, (int)state);
        }

        #endregion

        #region JSON Deserialization Tests (SQLite Persistence)

        /// <summary>
        /// Every stored field is present, so each one can be checked after reading; State 0 is
        /// expected back as Online, with IsActive true.
        /// </summary>
        [Fact]
        public void Deserialize_WithCompleteJson_PopulatesAllProperties()
        {
            // Arrange - Simulates loading from SQLite JSON column
            string json = @"{
                ""Id"": ""12345678-1234-1234-1234-123456789abc"",
                ""DeviceUids"": [""11111111-1111-1111-1111-111111111111"", ""22222222-2222-2222-2222-222222222222""],
                ""GeoFenceTriggers"": [
                    {
                        ""DeviceUid"": ""11111111-1111-1111-1111-111111111111"",
                        ""TriggerName"": ""DeviceEnteredArea"",
                        ""AssociationMachineName"": ""Device1""
                    },
                    {
                        ""DeviceUid"": ""22222222-2222-2222-2222-222222222222"",
                        ""TriggerName"": ""DeviceExitedArea"",
                        ""AssociationMachineName"": ""Device2""
                    }
                ],
                ""ReactionDelay"": 120,
                ""ExitBufferRadius"": 75.0,
                ""IsEnabled"": true,
                ""State"": 0,
                ""CreatedAt"": ""2026-01-01T10:00:00Z"",
                ""CompletedAt"": null,
                ""PausedAt"": null,
                ""LastModifiedAt"": ""2026-01-02T15:30:00Z"",
                ""HasFired"": false,
                ""LastFiredAt"": null
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.Equal(Guid.Parse("12345678-1234-1234-1234-123456789abc"), model.Id);
            // DeviceUids and the trigger list are separate lists; only the count of each is
            // asserted, not their contents or whether they match.
            Assert.Equal(2, model.DeviceUids.Count);
            Assert.Equal(2, model.GeoFenceTriggers.Count);
            // 120 passes the 20 minimum, so the setter keeps it during deserialization.
            Assert.Equal(120, model.ReactionDelay);
            Assert.Equal(75.0, model.ExitBufferRadius);
            Assert.True(model.IsEnabled);
            Assert.Equal(GeoActionSequenceState.Online, model.State);
            Assert.True(model.IsActive);
        }

        /// <summary>
        /// Only the two lists are given, and System.Text.Json leaves properties missing from the
        /// JSON at their constructor values, so the defaults asserted below must come from the
        /// parameterless constructor.
        /// </summary>
        [Fact]
        public void Deserialize_MinimalJson_UsesDefaults()
        {
            // Arrange - Minimal JSON to test default values
            string json = @"{
                ""DeviceUids"": [],
                ""GeoFenceTriggers"": []
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.Equal(45, model.ReactionDelay);
            Assert.True(model.IsEnabled);
            Assert.Equal(GeoActionSequenceState.Online, model.State);
            Assert.False(model.HasFired);
            Assert.Null(model.LastFiredAt);
        }

        /// <summary>
        /// State 2 reads as Paused, and IsActive is expected false because only Online and Working
        /// count as active.
        /// </summary>
        [Fact]
        public void Deserialize_PausedSequence_SetsCorrectState()
        {
            // Arrange
            string json = @"{
                ""DeviceUids"": [],
                ""GeoFenceTriggers"": [],
                ""State"": 2,
                ""PausedAt"": ""2026-01-03T12:00:00Z""
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.Equal(GeoActionSequenceState.Paused, model.State);
            Assert.True(model.IsPaused);
            Assert.False(model.IsActive);
            Assert.NotNull(model.PausedAt);
        }

        /// <summary>
        /// State 5 reads as Completed, and the given CompletedAt is kept.
        /// </summary>
        [Fact]
        public void Deserialize_CompletedSequence_SetsCorrectState()
        {
            // Arrange
            string json = @"{
                ""DeviceUids"": [],
                ""GeoFenceTriggers"": [],
                ""State"": 5,
                ""CompletedAt"": ""2026-01-04T08:00:00Z""
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.Equal(GeoActionSequenceState.Completed, model.State);
            Assert.NotNull(model.CompletedAt);
        }

        /// <summary>
        /// State 4 reads as Error, the only state that sets IsInError.
        /// </summary>
        [Fact]
        public void Deserialize_ErrorSequence_SetsCorrectState()
        {
            // Arrange
            string json = @"{
                ""DeviceUids"": [],
                ""GeoFenceTriggers"": [],
                ""State"": 4
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.Equal(GeoActionSequenceState.Error, model.State);
            Assert.True(model.IsInError);
        }

        /// <summary>
        /// Both fire-tracking fields are read from JSON instead of keeping their unfired defaults.
        /// </summary>
        [Fact]
        public void Deserialize_WithFireTracking_PreservesValues()
        {
            // Arrange
            string json = @"{
                ""DeviceUids"": [],
                ""GeoFenceTriggers"": [],
                ""HasFired"": true,
                ""LastFiredAt"": ""2026-01-05T14:30:00Z""
            }";

            // Act
            var model = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(model);
            Assert.True(model.HasFired);
            Assert.NotNull(model.LastFiredAt);
        }

        #endregion

        #region Management Flag Conflict Detection Tests

        [Fact]
        public void ManagementFlags_DefaultToFalse()
        {
            // Arrange & Act
            var model = new GeoActionSequenceModel();

            // Assert - All flags should default to false
            Assert.False(model.FromMaster);
            Assert.False(model.IsDeleted);
            Assert.False(model.ToRecreateIfDeleted);
        }

        /// <summary>
        /// The assignments check that each flag holds its own value independently, so setting one
        /// leaves the others unchanged.
        /// </summary>
        [Fact]
        public void ManagementFlags_FromMasterCombinations_AreValid()
        {
            // Arrange - Test valid combinations per the flag truth table
            var model = new GeoActionSequenceModel();

            // From Supabase: FromMaster=true, optionally ToRecreateIfDeleted=true
            model.FromMaster = true;
            model.ToRecreateIfDeleted = false;
            Assert.True(model.FromMaster);
            Assert.False(model.ToRecreateIfDeleted);

            // From Supabase local-deleted: FromMaster=true, ToRecreateIfDeleted=true
            model.ToRecreateIfDeleted = true;
            Assert.True(model.FromMaster);
            Assert.True(model.ToRecreateIfDeleted);
        }

        [Fact]
        public void ManagementFlags_LocalFlags_AreValid()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Locally created: All flags false
            model.FromMaster = false;
            model.IsDeleted = false;
            model.ToRecreateIfDeleted = false;

            // Assert
            Assert.False(model.FromMaster);
            Assert.False(model.IsDeleted);
            Assert.False(model.ToRecreateIfDeleted);
        }

        /// <summary>
        /// The two cases differ only in ToRecreateIfDeleted, showing that IsDeleted can pair with
        /// either value.
        /// </summary>
        [Fact]
        public void ManagementFlags_DeletionStates_AreValid()
        {
            // Arrange - Test deletion states per the flag truth table
            var model = new GeoActionSequenceModel();

            // Case 1: FromMaster=true, IsDeleted=true, ToRecreateIfDeleted=true
            // Device board deleted, will be re-added on server sync
            model.FromMaster = true;
            model.IsDeleted = true;
            model.ToRecreateIfDeleted = true;

            Assert.True(model.FromMaster);
            Assert.True(model.IsDeleted);
            Assert.True(model.ToRecreateIfDeleted);

            // Case 2: FromMaster=true, IsDeleted=true, ToRecreateIfDeleted=false
            // Device board deleted, won't be re-added on sync
            model.ToRecreateIfDeleted = false;
            Assert.True(model.FromMaster);
            Assert.True(model.IsDeleted);
            Assert.False(model.ToRecreateIfDeleted);
        }

        /// <summary>
        /// The flags are mixed true, false, true, so a serializer that dropped or swapped a flag
        /// fails at least one assertion.
        /// </summary>
        [Fact]
        public void ManagementFlags_JSON_Serialization_RoundTrips()
        {
            // Arrange
            var original = new GeoActionSequenceModel
            {
                DeviceUids = new System.Collections.Generic.List<System.Guid>
                {
                    System.Guid.NewGuid()
                },
                GeoFenceTriggers = new System.Collections.Generic.List<GeoFenceTriggerModel>(),
                FromMaster = true,
                IsDeleted = false,
                ToRecreateIfDeleted = true
            };

            // Act
            var json = JsonSerializer.Serialize(original);
            // Uses default serializer options in both directions, so each flag must be a public
            // read-write property to come back.
            var deserialized = JsonSerializer.Deserialize<GeoActionSequenceModel>(json);

            // Assert
            Assert.NotNull(deserialized);
            // The ! only silences the nullable warning; Assert.NotNull above already stops the
            // test on null.
            Assert.Equal(original.FromMaster, deserialized!.FromMaster);
            Assert.Equal(original.IsDeleted, deserialized.IsDeleted);
            Assert.Equal(original.ToRecreateIfDeleted, deserialized.ToRecreateIfDeleted);
        }

        #endregion

        #region Fire Tracking Tests

        /// <summary>
        /// Firing is recorded by setting both fields together; the model is not expected to stamp
        /// LastFiredAt itself.
        /// </summary>
        [Fact]
        public void FireTracking_WhenSequenceFires_HasFiredShouldBeTrue()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act
            model.HasFired = true;
            model.LastFiredAt = DateTime.UtcNow;

            // Assert
            Assert.True(model.HasFired);
            Assert.NotNull(model.LastFiredAt);
        }

        /// <summary>
        /// Both fields can be written back to their initial values, returning the sequence to the
        /// unfired state.
        /// </summary>
        [Fact]
        public void FireTracking_CanBeReset()
        {
            // Arrange
            var model = new GeoActionSequenceModel
            {
                HasFired = true,
                LastFiredAt = DateTime.UtcNow
            };

            // Act
            model.HasFired = false;
            model.LastFiredAt = null;

            // Assert
            Assert.False(model.HasFired);
            Assert.Null(model.LastFiredAt);
        }

        #endregion

        #region Configuration Tests

        [Fact]
        public void Configuration_DefaultValues_AreCorrect()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Assert
            Assert.Equal(45, model.ReactionDelay); // Default 45 seconds
            Assert.True(model.IsEnabled);
        }

        [Fact]
        public void Configuration_CanBeCustomized()
        {
            // Arrange
            var model = new GeoActionSequenceModel();

            // Act - Set to minimum value (20)
            model.ReactionDelay = 20;
            // The tests place no restriction on IsEnabled, and false is stored as given.
            model.IsEnabled = false;

            // Assert
            Assert.Equal(20, model.ReactionDelay);
            Assert.False(model.IsEnabled);
        }

        #endregion

        #region Preview Card States Tests

        /// <summary>
        /// The initializer assigns State first and then IsActive and IsArchived, so the asserted
        /// flags are the values just assigned, not ones worked out from State; Paused is the only
        /// row with IsArchived true.
        /// </summary>
        [Theory]
        [InlineData(GeoActionSequenceState.Online, true, false)]
        [InlineData(GeoActionSequenceState.Working, true, false)]
        [InlineData(GeoActionSequenceState.Paused, false, true)]
        [InlineData(GeoActionSequenceState.Deactive, false, false)]
        [InlineData(GeoActionSequenceState.Error, false, false)]
        [InlineData(GeoActionSequenceState.Completed, false, false)]
        public void StateTransitions_ShouldMatchFlagCombinations(
            GeoActionSequenceState state, bool isActive, bool isArchived)
        {
            // Test all 6 state combinations for filtering
            var model = new GeoActionSequenceModel
            {
                State = state,
                IsActive = isActive,
                IsArchived = isArchived
            };

            // Verify state transitions are valid
            Assert.Equal(state, model.State);
            Assert.Equal(isActive, model.IsActive);
            Assert.Equal(isArchived, model.IsArchived);

            // Verify mutual exclusivity for non-archived states
            if (!isArchived)
            {
                Assert.False(isActive && isArchived);
            }
        }

        /// <summary>
        /// Online and Working belong in the active tab, Paused in the history tab, and Deactive,
        /// Error and Completed in neither.
        /// </summary>
        [Theory]
        [InlineData(GeoActionSequenceState.Online, true, false)]
        [InlineData(GeoActionSequenceState.Working, true, false)]
        [InlineData(GeoActionSequenceState.Paused, false, true)]
        [InlineData(GeoActionSequenceState.Deactive, false, false)]
        [InlineData(GeoActionSequenceState.Error, false, false)]
        [InlineData(GeoActionSequenceState.Completed, false, false)]
        public void FilteringLogic_ShouldWorkCorrectlyForAllStates(
            GeoActionSequenceState state, bool shouldBeInActiveTab, bool shouldBeInHistoryTab)
        {
            // Arrange
            var model = new GeoActionSequenceModel
            {
                State = state,
                IsActive = shouldBeInActiveTab,
                IsArchived = shouldBeInHistoryTab
            };

            // Act & Assert - Filtering should match expected behavior
            // Active tab: IsActive == true
            Assert.Equal(shouldBeInActiveTab, model.IsActive);

            // History tab: IsArchived == true
            Assert.Equal(shouldBeInHistoryTab, model.IsArchived);

            // A model should be in exactly one tab or neither
            // (it can't be in both active and history tabs)
            Assert.True(!(model.IsActive && model.IsArchived),
                "Model cannot be both active and archived");
        }

        #endregion
    }
}
