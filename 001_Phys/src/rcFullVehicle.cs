// rcFullVehicle is the full-physics vehicle, the class rcVehicle_HModel: code that casts a vehicle
// to rcFullVehicle gets the rcVehicle_HModel itself. One class under two names, so the alias is
// global.
global using rcFullVehicle = rcVehicle_HModel;
