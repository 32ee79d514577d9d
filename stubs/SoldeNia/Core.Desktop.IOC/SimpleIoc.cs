// Stand-in for the maker's SoldeNia.Core.Desktop.IOC: the program's container. It hands on to
// MvvmLight's SimpleIoc (Default is the one the start gives to the ServiceLocator) and adds
// CreateInstance, which builds a class from the arguments given and the registrations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;

namespace SoldeNia.Core.Desktop.IOC
{
    public class SimpleIoc
    {
        private readonly GalaSoft.MvvmLight.Ioc.SimpleIoc container;

        public SimpleIoc() : this(new GalaSoft.MvvmLight.Ioc.SimpleIoc())
        {
        }

        private SimpleIoc(GalaSoft.MvvmLight.Ioc.SimpleIoc container)
        {
            this.container = container;
        }

        public static SimpleIoc Default { get; } = new(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

        public void Register<TClass>(bool createInstanceImmediately = false) where TClass : class
            => container.Register<TClass>(createInstanceImmediately);

        public void Register<TInterface, TClass>(bool createInstanceImmediately = false) where TInterface : class where TClass : class, TInterface
            => container.Register<TInterface, TClass>(createInstanceImmediately);

        /// <summary>
        /// Both parts of the program register some services (the dispatcher) in the one container:
        /// the first registration stands, where MvvmLight would throw.
        /// </summary>
        public void Register<TClass>(Func<TClass> factory, bool createInstanceImmediately = false) where TClass : class
        {
            try
            {
                container.Register(factory, createInstanceImmediately);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void Register<TClass>(Func<TClass> factory, string key, bool createInstanceImmediately = false) where TClass : class
            => container.Register(factory, key, createInstanceImmediately);

        public TService GetInstance<TService>() => container.GetInstance<TService>();

        public TService GetInstance<TService>(string key) => container.GetInstance<TService>(key);

        public IEnumerable<TService> GetAllInstances<TService>() => container.GetAllInstances<TService>();

        public IEnumerable<TService> GetAllCreatedInstances<TService>() => container.GetAllCreatedInstances<TService>();

        public bool IsRegistered<T>() => container.IsRegistered<T>();

        public bool IsRegistered<T>(string key) => container.IsRegistered<T>(key);

        public bool ContainsCreated<T>() => container.ContainsCreated<T>();

        public bool ContainsCreated<T>(string key) => container.ContainsCreated<T>(key);

        /// <summary>
        /// Builds a T that is not registered. A leading string argument is the key under which its
        /// dependencies are looked up first; the other arguments fill the parameters of their type,
        /// in order, and the registrations fill the rest. The constructor with the most parameters
        /// that takes every argument wins.
        /// </summary>
        public T CreateInstance<T>(params object[] arguments)
        {
            string key = arguments.FirstOrDefault() as string;
            var values = key == null ? arguments : arguments.Skip(1).ToArray();
            foreach (var constructor in typeof(T).GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                if (TryFill(constructor.GetParameters(), values, key, out object[] parameters))
                    return (T)constructor.Invoke(parameters);
            }

            throw new ActivationException($"No constructor of {typeof(T).FullName} takes the {values.Length} arguments given.");
        }

        private bool TryFill(ParameterInfo[] parameterInfos, object[] values, string key, out object[] parameters)
        {
            var left = values.ToList();
            parameters = new object[parameterInfos.Length];
            for (int i = 0; i < parameterInfos.Length; i++)
            {
                var type = parameterInfos[i].ParameterType;
                int index = left.FindIndex(v => v == null ? !type.IsValueType : type.IsInstanceOfType(v));
                if (index >= 0)
                {
                    parameters[i] = left[index];
                    left.RemoveAt(index);
                }
                else if (!TryResolve(type, key, out parameters[i]))
                {
                    if (!parameterInfos[i].HasDefaultValue)
                        return false;
                    parameters[i] = parameterInfos[i].DefaultValue;
                }
            }

            return left.Count == 0;
        }

        private bool TryResolve(Type type, string key, out object value)
        {
            value = null;
            if (key != null && Registered(type, key))
            {
                value = container.GetInstance(type, key);
                return true;
            }

            if (!Registered(type, null))
                return false;
            try
            {
                value = container.GetInstance(type);
                return true;
            }
            catch (ActivationException)
            {
                // Registered under other keys only.
                return false;
            }
        }

        private bool Registered(Type type, string key)
        {
            var method = typeof(GalaSoft.MvvmLight.Ioc.SimpleIoc).GetMethods()
                .Single(m => m.Name == nameof(IsRegistered) && m.GetParameters().Length == (key == null ? 0 : 1));
            var generic = method.MakeGenericMethod(type);
            return (bool)generic.Invoke(container, key == null ? null : new object[] { key });
        }
    }
}
