/*
 * Async contract for sending a trigger activation to an operator and for reading activations,
 * either per operator Guid or as favourites, which are added and removed in lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorviVio.Enums.Activations;
using LorviVio.Models;

namespace LorviVio.Interfaces;

public interface IActivationService
{
    Task<ActivationResponseEnum> SendActivation(OperatorModel operatorModel, int triggerId);
    Task<List<ActivationModel>> GetActivations(Guid operatorGuid);
    Task<List<ActivationModel>> GetFavorites();
    Task<bool> AddFavorites(List<ActivationModel> activationModel);
    Task<bool> RemoveFavorites(List<ActivationModel> activationModel);
}
