/*
 * Wraps Castle Windsor registration in one-call extension methods. Each method binds a service
 * type to an implementation or to an existing instance, with a chosen lifestyle, a name or
 * dependency overrides. A reflection helper finds a constructor parameter's name by its type; that
 * name can be used to build a ServiceOverride. PluginExportAttribute is a MEF export attribute
 * with no members of its own.
 */
using System;
using System.Collections.Generic;
using Castle.Windsor;
using Castle.MicroKernel.Registration;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;


namespace Licensing
{
	public static class ContainerExtensions
	{
		/// <summary>
		/// Takes the constructor at constructorIndex and keeps only parameters of exactly
		/// parameterType, then skips minimumIndex of those matches. The index in the second Where
		/// counts matching parameters only, so for (string a, int b, string c), asking for string
		/// with minimumIndex 1 gives "c". ElementAt throws when the constructor is absent, and
		/// First throws when no parameter matches.
		/// </summary>
		private static string GetConstructorParameterName (
			Type type,
			Type parameterType,
			int constructorIndex,
			int minimumIndex) {
			return type.GetConstructors ().ElementAt (constructorIndex)
				.GetParameters ().Where ((p, i) => p.ParameterType == parameterType)
				.Where ((p, i) => i >= minimumIndex).First ().Name;
		}

		public static string GetConstructorParameterName <T> (
			this Type type,
			int constructorIndex = 0,
			int minimumIndex = 0) {
			return GetConstructorParameterName (type, typeof (T), constructorIndex, minimumIndex);
		}

		public static void RegisterNamedSingleton <TService, TImplementation> (
			this WindsorContainer container,
			string name) where TImplementation : TService where TService : class {
			container.Register (
				Component
				.For <TService> ()
				.ImplementedBy <TImplementation> ()
				.Named (name)
				.LifestyleSingleton ()
			);
		}

		public static void RegisterTransient <TService, TImplementation> (
			this WindsorContainer container) where TImplementation : TService where TService : class {
			container.Register (
				Component
				.For <TService> ()
				.ImplementedBy <TImplementation> ()
				.LifestyleTransient ()
			);
		}

		/// <summary>
		/// Every override in the sequence is attached to the same singleton registration before it
		/// is registered; an empty sequence gives a plain singleton.
		/// </summary>
		public static void RegisterSingletonWithOverrides <TService, TImplementation> (
			this WindsorContainer container,
			IEnumerable<ServiceOverride> overrides) where TImplementation : TService where TService : class {
			var registration =
			Component
			.For <TService> ()
			.ImplementedBy <TImplementation> ().LifestyleSingleton ();

			foreach (var serviceOverride in overrides) {
				registration.DependsOn (serviceOverride);
			}

			container.Register (registration);
		}

		public static void RegisterSingletonWithOverride <TService, TImplementation> (
			this WindsorContainer container,
			ServiceOverride serviceOverride) where TImplementation : TService where TService : class {
			var registration = Component
			.For <TService> ()
			.ImplementedBy <TImplementation> ().LifestyleSingleton ();
			registration.DependsOn (serviceOverride);
			container.Register (registration);
		}

		public static void RegisterSingleton <TService, TImplementation> (
			this WindsorContainer container) where TImplementation : TService where TService : class {
			container.Register (
				Component
				.For <TService> ()
				.ImplementedBy <TImplementation> ()
				.LifestyleSingleton ()
			);
		}

		/// <summary>
		/// Windsor returns the supplied object on each resolve of TService instead of constructing
		/// one.
		/// </summary>
		public static void RegisterInstance <TService> (
			this WindsorContainer container,
			TService instance) where TService : class {
			container.Register (
				Component
				.For <TService> ()
				.Instance (instance)
			);
		}

		public static void RegisterNamedInstance <TService> (
			this WindsorContainer container,
			TService instance,
			string name) where TService : class {
			container.Register (
				Component
				.For <TService> ()
				.Instance (instance)
				.Named (name)
			);
		}
	}

	internal class PluginExportAttribute : ExportAttribute
	{
		public PluginExportAttribute()
		{
		}
	}
}
